/*
 * Defines a script command that shows, hides, fades or places an image, face, item icon or item
 * icon with background. RW fills the fields one parameter at a time, starting from the
 * constructor's defaults, and uses string-to-number converters for the enum parameters.
 * InitProcess runs once and either does an immediate action (erase, alpha change, item icon
 * creation) or returns a ProcessData_Image whose isCreate is still false. Process is then polled
 * until it returns true: it waits for the asynchronous sprite read, creates and positions the
 * image once, and then waits while the named object animates. FinishProcess closes any loading
 * indicator that Process left open.
 */
using UnityEngine;
using System;

namespace ScriptData
{
    public class Tag_Image : Tag_Base
    {
        /// <summary>
        /// Converts a wipe name from script text to the number of a ScriptWipeTexture.WipeType,
        /// passing None as the fallback argument. RW uses it for the Wipe parameter.
        /// </summary>
        public class WipeTypeConv:DataRW.DataConv
	    {
            public override int ConvNumber(string t)
            {
                return (int)t.ToEnumValue<ScriptWipeTexture.WipeType>(ScriptWipeTexture.WipeType.None);
            }
	    }
        /// <summary>
        /// Converts an ImageType name to its number, passing ScriptImage as the fallback argument.
        /// RW uses it for the Type parameter.
        /// </summary>
        public class ImageTypeConv : DataRW.DataConv
        {
            public override int ConvNumber(string t)
            {
                return (int)t.ToEnumValue<Tag_Image.ImageType>(ImageType.ScriptImage);
            }
        }
        /// <summary>
        /// Converts a PosID name to its number, passing None as the fallback argument. RW uses it
        /// for the PosID parameter.
        /// </summary>
        public class PosIDConv : DataRW.DataConv
        {
            public override int ConvNumber(string t)
            {
                return (int)t.ToEnumValue<Tag_Image.PosID>(PosID.None);
            }
        }
        /// <summary>
        /// Converts an ImageName member name to its int value, with no fallback argument. It serves
        /// the ID parameter, so the resulting number lands in m_nID. From there it goes to the
        /// image, face or item readers and to ItemIcon.iconID.
        /// </summary>
        public class ImageNameConv : DataRW.DataConv
        {
            public override int ConvNumber(string t)
            {
                return t.ToEnumValueInt<Tag_Image.ImageName>();
            }
        }
        //--------------------------------------------

        public enum ImageName
        {
            /// <summary>
            /// The members matter only as numbers for the ID parameter. ImageNameConv turns a
            /// member name into the value listed here, and that value is what Process passes to the
            /// readers. Changing a value therefore changes which image a script that uses the name
            /// receives.
            /// </summary>
            DirectID				=		0,
            Bukeyashiki				=		100,
            Uma						=		200,
            Ashigaru				=		300,
            Kibatai					=		400,
            Jieitai					=		500,
            Tensyukaku				=		600,
            Gate					=		700,
            Home					=		800,

            Map_Kyoto_Normal		=		901,
            Map_Kyoto_Dungeon		=		902,
            Map_Owari_Normal		=		1001,
            Map_Owari_Dungeon		=		1002,
            Map_Mikawa_Normal		=		1101,
            Map_Mikawa_Dungeon		=		1102,
            Map_Totoumi_Normal		=		1201,
            Map_Totoumi_Dungeon		=		1202,
            Map_Suruga_Normal		=		1301,
            Map_Suruga_Dungeon		=		1302,
            Map_Mino_Normal			=		1401,
            Map_Mino_Dungeon		=		1402,
            Map_Oumi_Normal			=		1501,
            Map_Oumi_Dungeon		=		1502,
            Map_Echizen_Normal		=		1601,
            Map_Echizen_Dungeon		=		1602,
            Map_Ise_Normal			=		1701,
            Map_Ise_Dungeon			=		1702,

            Home_HQ					=		1800,
            Home_City				=		1900,
            Home_Training			=		2000,
            Home_Shop				=		2100,
            Home_Develop			=		2200,
            Home_Strage				=		2300,
            
            Map_Kyoto2_Normal		=		2400,
            Map_Owari2_Normal		=		2500,
            
            Map_Kii_Normal			=		2601,
            Map_Kii_Dungeon			=		2602,
            Map_KawachiIzumi_Normal	=		2701,
            Map_KawachiIzumi_Dungeon=		2702,
            Map_Settsu_Normal		=		2801,
            Map_Settsu_Dungeon		=		2802,
            
            Event029				=		2900,
            Event030				=		3000,
            Event031				=		3100,
            Event032				=		3200,
            Event033				=		3300,

            Joumon_Normal			=		3401,
            Joumon_Dungeon			=		3402,
            
            HonganjiNaibu			=		3500,

            Joukamachi_Normal		=		3601,
            Joukamachi_Dungeon		=		3602,

            Uma2					=		3700,

            KaidouHazure_Normal		=		3801,
            KaidouHazure_Dungeon	=		3802,

            Mura_Normal				=		3901,
            Mura_Dungeon			=		3902,

            Sandou_Normal			=		4002,
            Sandou_Dungeon			=		4001,
                                                                        
            EkkenNoMa_Normal		=		4102,
            EkkenNoMa_Dungeon		=		4101,

            Ishigaki_Normal			=		4201,
            Ishigaki_Dungeon		=		4202,
            
            Kawa_Normal				=		4301,
            Kawa_Dungeon			=		4302,
            
            MatoKyouto				=		4400,        
            
            Event045				=		4500,
            Event046				=		4600,
            Event047				=		4700,
            Event048				=		4800,
            Event049				=		4900,
            Event050				=		5000,
            
            Kai_Normal				=		5201,
            Kai_Dungeon				=		5202,

            Echigo_Normal			=		5301,
            Echigo_Dungeon			=		5302,

            Event054				=		5400,
            Event055				=		5500,

            Harima_Normal			=		5601,
            Harima_Dungeon			=		5602,

            Bizen_Normal			=		5701,
            Bizen_Dungeon			=		5702,

            Bicchuu_Normal			=		5801,
            Bicchuu_Dungeon			=		5802,

            Event059				=		5900,
            NobuOn_Normal			=		5901,
            NobuOn_Dungeon			=		5902,
            Event060				=		6000,
            Event061				=		6100,

            Houki_Normal			=		6201,
            Houki_Dungeon			=		6202,

            Izumo_Normal			=		6301,
            Izumo_Dungeon			=		6302,

            Event065				=		6500,
            Event066				=		6600,

            Iwami_Normal			=		6701,
            Iwami_Dungeon			=		6702,

            Nagato_Normal			=		6801,
            Nagato_Dungeon			=		6802,

            Aki_Normal				=		6901,
            Aki_Dungeon				=		6902,

            Event070				=		7000,
            Event071				=		7100,
            Event072				=		7200,
            Event073				=		7300,
            Event074				=		7400,
            Event075				=		7500,
            Event076				=		7600,

            Event077_01				=		7701,
            Event077_02				=		7702,

            Event078				=		7800,

            Event079_01				=		7901,
            Event079_02				=		7902,
            Event080_01				=		8001,
            Event080_02				=		8002,
            Event081_01				=		8101,
            Event081_02				=		8102,
            Event082_01				=		8201,
            Event082_02				=		8202,
            Event083_01				=		8301,
            Event083_02				=		8302,
            Event084_01				=		8401,
            Event084_02				=		8402,
            Event085_01				=		8501,
            Event085_02				=		8502,
            Event086_01				=		8601,
            Event086_02				=		8602,
            Event087_01				=		8701,
            Event087_02				=		8702,
            Event088_01				=		8801,
            Event088_02				=		8802,
            Event089_01				=		8901,
            Event089_02				=		8902,
            Event090_01				=		9001,
            Event090_02				=		9002,
            Event091_01				=		9101,
            Event091_02				=		9102,
            Event092_01				=		9201,
            Event092_02				=		9202,
            Event093_01				=		9301,
            Event093_02				=		9302,
            Event094_01				=		9401,
            Event094_02				=		9402,
            
            Event095				=		9500,
            Event096				=		9600,

            Event097_01				=		9701,
            Event097_02				=		9702,
            Event098_01				=		9801,
            Event098_02				=		9802,
            Event099_01				=		9901,
            Event099_02				=		9902,
            Event100_01				=		10001,
            Event100_02				=		10002,
            
            Event101				=		10100,
            Event102				=		10200,
            Event103				=		10300,
            Event104				=		10400,
            
            Event105_01				=		10501,
            Event105_02				=		10502,
            Event106_01				=		10601,
            Event106_02				=		10602,
            Event107_01				=		10701,
            Event107_02				=		10702,
            Event108_01				=		10801,
            Event108_02				=		10802,
            
            Event109				=		10900,
            Event110				=		11000,
            Event111				=		11100,

            Event112_01				=		11201,
            Event112_02				=		11202,
            Event113_01				=		11301,
            Event113_02				=		11302,
            Event114_01				=		11401,
            Event114_02				=		11402,
            Event115_01				=		11501,
            Event115_02				=		11502,
            Event116_01				=		11601,
            Event116_02				=		11602,
            Event117_01				=		11701,
            Event117_02				=		11702,

            Event118				=		11800,
            Event119				=		11900,
            Event120				=		12000,

            Event121				=		12100,
            Event122				=		12200,
            Event123				=		12300,
            Event124				=		12400,
            
            Event125_01				=		12501,
            Event125_02				=		12502,
            Event126_01				=		12601,
            Event126_02				=		12602,
            Event127_01				=		12701,
            Event127_02				=		12702,
            Event128_01				=		12801,
            Event128_02				=		12802,
            Event129_01				=		12901,
            Event129_02				=		12902,

            Event130				=		13000,
            Event131				=		13100,
            Event132				=		13200,
            Event133				=		13300,
            Event134				=		13400,
            
            Event135				=		13500,
            Event136				=		13600,

            Event137_01				=		13701,
            Event137_02				=		13702,
            Event138_01				=		13801,
            Event138_02				=		13802,
            Event139_01				=		13901,
            Event139_02				=		13902,
            Event140_01				=		14001,
            Event140_02				=		14002,
           
            Event141				=		14100,
            Event142				=		14200,
            Event143				=		14300,
            Event144				=		14400,
            Event145				=		14500,

            Event146_01				=		14601,
            Event146_02				=		14602,
            Event147_01				=		14701,
            Event147_02				=		14702,
            Event148_01				=		14801,
            Event148_02				=		14802,
            Event149_01				=		14901,
            Event149_02				=		14902,

            Event150_01				=		15001,
            Event150_02				=		15002,
            Event151_01				=		15101,
            Event151_02				=		15102,
            Event152_01				=		15201,
            Event152_02				=		15202,
            Event153				=		15300,
            Event154				=		15400,
            Event155				=		15500,

            Event156_01				=		15601,
            Event156_02				=		15602,
            Event157_01				=		15701,
            Event157_02				=		15702,
            Event158_01				=		15801,
            Event158_02				=		15802,
            Event159_01				=		15901,
            Event159_02				=		15902,
            Event160_01				=		16001,
            Event160_02				=		16002,
            Event161_01				=		16101,
            Event161_02				=		16102,
            Event162_01				=		16201,
            Event162_02				=		16202,
            Event163				=		16300,
            Event164				=		16400,
            Event165				=		16500,
            Event166				=		16600,
            Event167				=		16700,

            Event168_01				=		16801,
            Event168_02				=		16802,
            Event169_01				=		16901,
            Event169_02				=		16902,
            Event170				=		17000,
            Event171				=		17100,
            Event172				=		17200,
            Event173				=		17300,
            Event174				=		17400,

            Event175_01				=		17501,
            Event175_02				=		17502,
            Event176				=		17600,
            Event177				=		17700,
            Event178_01				=		17801,
            Event178_02				=		17802,
            Event179				=		17900,
            Event180_01				=		18001,
            Event180_02				=		18002,
            Event181_01				=		18101,
            Event181_02				=		18102,
            Event182_01				=		18201,
            Event182_02				=		18202,

            Title_Main_0			=		1000000,
            Title_Sub_0				=		1000001,

            Title_Main_1			=		1000010,
            Title_Sub_1				=		1000011,

            Title_Main_2			=		1000020,
            Title_Sub_2				=		1000021,

            Title_Main_3			=		1000030,
            Title_Sub_3				=		1000031,

            Title_Main_4			=		1000040,
            Title_Sub_4				=		1000041,

            Title_Main_5			=		1000050,
            Title_Sub_5				=		1000051,

            Title_Main_6			=		1000060,
            Title_Sub_6				=		1000061,

            Title_Main_7			=		1000070,
            Title_Sub_7				=		1000071,

            Title_Main_8			=		1000080,
            Title_Sub_8				=		1000081,

            Title_Main_9			=		1000090,
            Title_Sub_9				=		1000091,

            Title_Main_10			=		1000100,
            Title_Sub_10			=		1000101,

            Title_Main_11			=		1000110,
            Title_Sub_11			=		1000111,

            Title_Main_12			=		1000120,
            Title_Sub_12			=		1000121,

            Title_Main_13			=		1000130,
            Title_Sub_13			=		1000131,

            Title_Main_14			=		1000140,
            Title_Sub_14			=		1000141,

            Title_Main_15			=		1000150,
            Title_Sub_15			=		1000151,

            Title_Main_16			=		1000160,
            Title_Sub_16			=		1000161,

            Title_Main_17			=		1000170,
            Title_Sub_17			=		1000171,

            Title_Main_18			=		1000180,
            Title_Sub_18			=		1000181,

            Title_Main_19			=		1000190,
            Title_Sub_19			=		1000191,

            Title_Main_20			=		1000200,
            Title_Sub_20			=		1000201,

            Title_Main_21			=		1000210,
            Title_Sub_21			=		1000211,

            Title_Main_22			=		1000220,
            Title_Sub_22			=		1000221,

            Title_Main_23			=		1000230,
            Title_Sub_23			=		1000231,

            Title_Main_24			=		1000240,
            Title_Sub_24			=		1000241,

            Title_Main_25			=		1000250,
            Title_Sub_25			=		1000251,

            Title_Main_26			=		1000260,
            Title_Sub_26			=		1000261,

            Title_Main_27			=		1000270,
            Title_Sub_27			=		1000271,

            Title_Main_28			=		1000280,
            Title_Sub_28			=		1000281,

            Title_Main_29			=		1000290,
            Title_Sub_29			=		1000291,

            Title_Main_30			=		1000300,
            Title_Sub_30			=		1000301,

            Title_Main_31			=		1000310,
            Title_Sub_31			=		1000311,

            Title_Main_32			=		1000320,
            Title_Sub_32			=		1000321,

            Title_Main_33			=		1000330,
            Title_Sub_33			=		1000331,

            Title_Main_34			=		1000340,
            Title_Sub_34			=		1000341,

            Title_Main_35			=		1000350,
            Title_Sub_35			=		1000351,

			Title_Main_36			=		1000360,
			Title_Sub_36			=		1000361,

			Title_Main_37			=		1000370,
			Title_Sub_37			=		1000371,

            Title_Main_38           =       1000380,
            Title_Sub_38            =       1000381,

            Title_Main_Event_0		=		1001000,
            Title_Sub_Event_0		=		1001001,

            Title_Main_Event_1		=		1001010,

            Title_Main_Event_2		=		1001020,

            Title_Main_Event_3		=		1001030,

            Title_Main_Event_4		=		1001040,

            Title_Main_Event_5		=		1001050,

            Title_Main_Event_6		=		1001060,

            Title_Main_Event_7		=		1001070,

            Title_Main_Event_8		=		1001080,

            Title_Main_Event_9		=		1001090,

            Title_Main_Event_10		=		1001100,

            Title_Main_Event_11		=		1001110,

            Title_Main_Event_12		=		1001120,

            Title_Main_Event_13		=		1001130,

            Title_Main_Event_14		=		1001140,

            Title_Main_Event_15		=		1001150,

            Title_Main_Event_16		=		1001160,

            Title_Main_Event_17		=		1001170,

            Title_Main_Event_18		=		1001180,

            Title_Main_Event_19		=		1001190,

            Title_Main_Event_20		=		1001200,

            Title_Main_Event_21		=		1001210,

            Title_Main_Event_22		=		1001220,

            Title_Main_Event_23		=		1001230,

            Title_Main_Event_24		=		1001240,

            Title_Main_Event_25		=		1001250,

            Title_Main_Event_26		=		1001260,

            Title_Main_Event_27		=		1001270,

            Title_Main_Event_28		=		1001280,

            Title_Main_Event_29		=		1001290,

            Title_Main_Event_30		=		1001300,

            Title_Main_Event_31		=		1001310,

            Title_Main_Event_32		=		1001320,

            Title_Main_Event_33     =       1001330,

            Title_Main_Event_34     =       1001340,

            Title_Main_Event_35     =       1001350,

            Title_Main_Event_36     =       1001360,

            Title_Main_Event_37     =       1001370,

            Title_Main_Event_38     =       1001380,

            Title_Main_Event_39     =       1001390,

            Title_Main_Event_40     =       1001400,

            Title_Main_Event_41     =       1001410,

            Title_Main_Event_42     =       1001420,

            Title_Main_Event_43     =       1001430,
            
            Title_Main_Event_45     =       1001450,
            Title_Main_Event_46     =       1001460,

            Others_Title			=		2000000, // Titleの場合は静止画にしない

            Tutorial_Still_2_8      =       3000208,
            Tutorial_Still_4_4      =       3000404,
            Tutorial_Still_4_6      =       3000406,
            Tutorial_Still_4_8      =       3000408,
            Tutorial_Still_4_9      =       3000409,
            Tutorial_Still_5_1      =       3000501,
            Tutorial_Still_5_2      =       3000502,
            Tutorial_Still_5_5      =       3000505,
            Tutorial_Still_6_2      =       3000602,
            Tutorial_Still_6_6      =       3000606,
            Tutorial_Still_6_8      =       3000608,
            Tutorial_Still_7_4      =       3000704,
            Tutorial_Still_7_5      =       3000705,
            Tutorial_Still_13_10    =       3001310,
            Tutorial_Still_13_14    =       3001314,
            Tutorial_Still_15_11    =       3001511,
            Tutorial_Still_16_1     =       3001601,
        };

        /// <summary>
        /// Selects the path through InitProcess and Process. ScriptImage reads through
        /// ScriptImageReader, FaceS and FaceM through FaceReader, and Item and ItemM through
        /// ItemIconReader. ItemWithBack skips the readers and is created as an item icon in
        /// InitProcess. The M variants pass true as the reader's second argument.
        /// </summary>
        public enum ImageType
        {
            ScriptImage,	//台詞で使用した画像
            FaceS,			//台詞前の顔表示(通常の大きさ)
            FaceM,			//台詞前の顔表示(大きさ違い)
            Item,			//アイテムの画像
            ItemWithBack,	//アイテムの画像付き
            ItemM,			//アイテムの画像(で大きさ違い)
        };

        /// <summary>
        /// EventBack makes Process derive the vertical position from the sprite height of the
        /// image's BackImage child, instead of using m_cPos as given. None leaves m_cPos as it is.
        /// </summary>
        public enum PosID
        {
            None,
            EventBack,
        };

        //--------------------------------------------
        public int m_nID;
        /// <summary>
        /// Object name used as the key for every ScriptObjectMain call here: create, erase, alpha
        /// and lookup. Process compares it with "BG" ignoring case to choose the back depth.
        /// </summary>
        public string m_szName;
        /// <summary>
        /// Position passed to SetObjectPos. It is applied only when m_isPosSet is true, which RW
        /// sets for the Pos and PosID parameters.
        /// </summary>
        public Vector2 m_cPos;
        public PosID m_ePosID;
        public bool m_isPosSet;
        /// <summary>
        /// False only after a Hide parameter. That turns InitProcess into an erase or an icon
        /// destroy.
        /// </summary>
        public bool m_isShow;
        /// <summary>
        /// Duration in hundredths, multiplied by 0.01f before it reaches EraseImage and
        /// CreateImage, so 50 becomes 0.5.
        /// </summary>
        public int m_nTime;

        /// <summary>
        /// Set by the Alfa parameter. InitProcess then only changes the alpha of the object named
        /// m_szName.
        /// </summary>
        public bool m_isSetAlfa;
        /// <summary>
        /// Alpha as a percentage, scaled by 0.01f for ImageAlfaSet, so the default 100 gives 1.0.
        /// </summary>
        public int m_nColorData;
        /// <summary>
        /// When false, Process ends as soon as the image exists rather than waiting for its
        /// animation to stop.
        /// </summary>
        public bool m_isWait;

        public ImageType m_eImageType;
        public ScriptWipeTexture.WipeType m_eWipeType;

        //--------------------------------------------

        public Tag_Image()
        {
            // Defaults used when a parameter is absent. The position is centred but is not applied
            // unless Pos or PosID sets m_isPosSet. The name is "ScriptImage", and the command is a
            // show with zero duration and no wipe. Alpha is full, and Process waits for the
            // animation.
            m_cPos = new Vector2(0.5f, 0.5f);
            m_ePosID = PosID.None;
            m_isPosSet = false;

            m_szName = "ScriptImage";
            m_isShow = true;
            m_nTime = 0;

            m_eImageType = ImageType.ScriptImage;
            m_eWipeType = ScriptWipeTexture.WipeType.None;
            
            m_isSetAlfa = false;
            m_nColorData = 100;
            m_isWait = true;
        }
        //--------------------------
        //パラメータの読み書き
        public override bool RW(DataRW data, ParamType type)
        {
            // Each case reads or writes one parameter and returns true; any ParamType not listed
            // falls through to return false. Hide and Alfa both carry only the object name and
            // flip a mode flag, so this one class serves as show, hide and alpha command. Which of
            // these it becomes depends on which parameter appeared.
            switch (type)
            {
                case ParamType.Type:        m_eImageType = (ImageType)data.RW_MS((uint)m_eImageType, new ImageTypeConv()); return true;
                case ParamType.Wipe:        m_eWipeType = (ScriptWipeTexture.WipeType)data.RW_MS((uint)m_eWipeType, new WipeTypeConv()); return true;

                case ParamType.Name:        m_szName = data.RW(m_szName); return true;
                case ParamType.ID:          m_nID = data.RW(m_nID, new ImageNameConv()); return true;
                // A PosID of None still sets m_isPosSet. The image is then placed at m_cPos, which
                // is (0.5, 0.5) unless a Pos parameter changed it.
                case ParamType.PosID:       m_ePosID = (PosID)data.RW_MS((uint)m_ePosID, new PosIDConv()); m_isPosSet = true; return true;
                case ParamType.Hide:        m_szName = data.RW(m_szName); m_isShow = false; return true;
                    
                case ParamType.Pos:         m_cPos = RWVector2(data, m_cPos); m_isPosSet = true; return true;
                // Time and Color go through RW_MS as uint with no converter and are cast back to
                // int.
                case ParamType.Time:        m_nTime = (int)data.RW_MS((uint)m_nTime); return true;
                    
                case ParamType.Alfa:        m_szName = data.RW(m_szName); m_isSetAlfa = true; return true;
                case ParamType.Color:       m_nColorData = (int)data.RW_MS((uint)m_nColorData); return true;
                // OnOffConv turns the on/off text into the bool that decides whether Process waits
                // for the animation.
                case ParamType.WaitEnd:     m_isWait = data.RW_MS(m_isWait, new OnOffConv()); return true;
            }


            // ここに入るのはおかしいです。
            return false;
        }
        //--------------------------------------------
        //初期化

        public override ProcessData InitProcess()
        {
            // Hide command: ItemWithBack icons are destroyed by name, and anything else is erased
            // with the wipe and the scaled duration. Returning null is harmless here. With
            // m_isShow false, Process never reads the data and goes straight to the name lookup at
            // its end, or returns at once for ItemWithBack.
            if (!m_isShow)
            {
                if (m_eImageType == ImageType.ItemWithBack)
                {
                    ScriptObjectMain.Instance.DestoryItemIcon(m_szName);
                }
                else
                {
                    ScriptObjectMain.Instance.EraseImage(m_szName, m_nTime * 0.01f, m_eWipeType);
                }
                return null;
            }

            // Alpha command: sets the alpha and returns isCreate = true. Process then skips
            // loading and creating and goes straight to waiting on the named object's animation.
            if (m_isSetAlfa)
            {
                ScriptObjectMain.Instance.ImageAlfaSet(m_szName, m_nColorData * 0.01f);
                ProcessData_Image retData = new ProcessData_Image();
                retData.isCreate = true;
                return retData;
            }

            // Item icons with background are created at once, at depth 2.0f like other
            // non-background images. Process returns true for this type on its first call, so
            // there is no wait on loading or animation. If CreateItemIcon returns null,
            // InitProcess returns null.
            if (m_eImageType == ImageType.ItemWithBack)
            {
                // 最前面に持って来る
                float depth = 2.0f;

                ScriptItemIcon item = ScriptObjectMain.Instance.CreateItemIcon(m_szName);
                if (item != null)
                {
                    item.isActive = true;

                    ItemIcon icon = item.objectIcon.GetComponent<ItemIcon>();
                    if (icon != null)
                    {
                        // Hands the numeric ID from ImageNameConv to the icon component. This is
                        // skipped when objectIcon carries no ItemIcon.
                        icon.iconID = m_nID;
                    }

                    if (m_isPosSet)
                    {
                        // The icon keeps wherever CreateItemIcon put it unless a Pos or PosID
                        // parameter was given.
                        ScriptObjectMain.Instance.SetObjectPos(item.gameObject, m_cPos, depth);
                    }
                    ProcessData_Image retData = new ProcessData_Image();
                    retData.isCreate = true;
                    return retData;
                }
                return null;
            }

            // このタグ自体の終了時にはアイコンやキャラの絵はまだreadする訳ではないのでここでコール。
            return new ProcessData_Image();
        }

        //--------------------------------------------
        //結果が｢終了｣かを返す
        public override bool Process(ProcessData data)
        {
            // Item icons were fully handled in InitProcess, so the command finishes here on every
            // poll.
            if (m_eImageType == ImageType.ItemWithBack)
            {
                return true;
            }
    
            if (m_isShow)
            {
                // The cast has a ProcessData_Image to work on here. InitProcess returns one on
                // every show path except ItemWithBack, and that type has already returned above.
                ProcessData_Image process = data as ProcessData_Image;

                // キャラ絵が未生成だった
                if (!process.isCreate)
                {
                    // 背景以外のキャラクターのデプスは10
                    // この数字を変更する場合はゲーム的にちゃんと改修して下さい。
                    int nCharacterDepth = 0;

                    // 背景だけ奥に置き、残りは手前に置く
                    float depth;
                    // "BG", in any letter case, goes to depth 990 with character depth 0. Any
                    // other name goes to depth 2 with character depth 10. Both values are passed
                    // to CreateImage and to SetObjectPos.
                    if (string.Compare(m_szName, "BG", true) == 0)
                    {
                        depth = 990.0f;
                    }
                    else
                    {
                        depth = 2.0f;
                        nCharacterDepth = 10;
                    }

                    Sprite resource = null;
                    if (m_eImageType == ImageType.ScriptImage)
                    {
						// Each reader returns an asynchronous read. The first poll that finds it
						// unfinished opens a delayed loading indicator, with 5.0f as the delay
						// argument, and stores the handle so that later polls do not open another.
						// It then returns false so the command is polled again.
						ResourceManager<Texture2D,Sprite>.ResourceReadAsync loadSprite = ScriptImageReader.Instance.Get(m_nID);
                        if (!loadSprite.isFinish)
                        {
                            if (process.readProgressHandle == null)
                            {
                                process.readProgressHandle = KTUIRoot.ShowProcessingDelay(5.0f, false, loadSprite);
                            }
                            return false;
                        }
                        resource = loadSprite.resource;
                    }
                    else if (m_eImageType == ImageType.FaceS || m_eImageType == ImageType.FaceM) 
                    {
						// FaceM passes true as the second argument and FaceS passes false.
						ResourceManager<Texture2D,Sprite>.ResourceReadAsync loadSprite = FaceReader.Instance.Get(m_nID, (m_eImageType == ImageType.FaceM));
                        if (!loadSprite.isFinish)
                        {
                            if (process.readProgressHandle == null)
                            {
                                process.readProgressHandle = KTUIRoot.ShowProcessingDelay(5.0f, false, loadSprite);
                            }
                            return false;
                        }
                        resource = loadSprite.resource;
                    }
                    else if (m_eImageType == ImageType.Item || m_eImageType == ImageType.ItemM) 
                    {
						// ItemM passes true as the second argument and Item passes false.
						ResourceManager<Texture2D,Sprite>.ResourceReadAsync loadSprite = ItemIconReader.Instance.Get(m_nID, (m_eImageType == ImageType.ItemM));
                        if (!loadSprite.isFinish)
                        {
                            if (process.readProgressHandle == null)
                            {
                                process.readProgressHandle = KTUIRoot.ShowProcessingDelay(5.0f, false, loadSprite);
                            }
                            return false;
                        }
                        resource = loadSprite.resource;
                    }
                    else
                    {
                        // ItemWithBack has already returned, so only a value outside the listed
                        // ImageType members reaches this branch. The command then ends without
                        // drawing.
                        return true;
                    }

                    // The read has finished, so the indicator is closed and cleared. FinishProcess
                    // covers the case where the command ends before this point.
                    if (process.readProgressHandle != null)
                    {
                        process.readProgressHandle.Finish();
                        process.readProgressHandle = null;
                    }

                    // A finished read with no sprite ends the command without drawing.
                    if (resource == null)
                    {
                        return true;
                    }

                    if (resource != null)
                    {
                        // CreateImage receives the duration scaled by 0.01f, the wipe and both
                        // depths. isCreate is set at once, so the next poll skips this
                        // load-and-create block and goes to the animation wait.
                        ScriptImage image = ScriptObjectMain.Instance.CreateImage(m_szName, resource, m_nTime * 0.01f, m_eWipeType, depth, nCharacterDepth);
                        process.isCreate = true;

                        if (image == null)
                        {
                            return true;
                        }

                        if (m_isPosSet)
                        {
                            if (m_ePosID != PosID.None)
                            {
                                if (m_ePosID == PosID.EventBack)
                                {
                                    // Fallback EventBack position, used when the created image has
                                    // no BackImage child.
                                    m_cPos = new Vector2(0.5f,0.3125f);
                                    GameObject Back = image.gameObject.FindFromNameInChild("BackImage");
                                    if(Back != null)
                                    {
                                        SpriteRenderer sr = Back.GetComponent<SpriteRenderer>();
                                        Rect rect=sr.sprite.rect;
                                        float val = rect.height;
                                        // The cast applies to val before the multiply, and the int
                                        // division truncates. For a sprite 320 high and a wyScreen
                                        // of 640: 320 * 100 / 640 = 50.
                                        int nPercent = ((int)val*100)/(int)CameraMain.Instance.wyScreen;
                                        // Halves the percentage, rounding odd values up. The 50
                                        // from the example gives (50 + 1) / 2 = 25, so numf is
                                        // 0.25 and m_cPos becomes (0.5, 0.25); a percentage of 51
                                        // would give 26.
                                        nPercent = (nPercent+1)/2;
                                        float numf = (float)nPercent/100.0f;
                                        m_cPos = new Vector2(0.5f,numf);
                                    }
                                }
                            }
                            // Positioned with the same depth that CreateImage received. For
                            // EventBack, the computed m_cPos replaces the field's earlier value.
                            ScriptObjectMain.Instance.SetObjectPos(image.gameObject, m_cPos, depth);
                        }
                    }
                    // Returning false after creating means the next poll finds isCreate true and
                    // falls through to the animation wait below.
                    return false;
                }
            }

            // Any missing piece (the manager, the object by name or its ScriptImage component)
            // ends the command instead of waiting. For hide and alpha commands, this tail is all
            // of Process that runs.
            if (ScriptObjectMain.Instance == null) return true;
            GameObject imageObj = ScriptObjectMain.Instance.GetObjectFromName(m_szName);
            if (imageObj == null) return true;
            ScriptImage imageScript = imageObj.GetComponent<ScriptImage>();
            if (imageScript == null) return true;

            // The command is finished when waiting is turned off or the image is no longer
            // animating.
            if (!m_isWait) return true;
            return !imageScript.isAnimated() ? true : false;
        }

        //--------------------------------------------

        public override void FinishProcess(ProcessData data)
        {
            // An indicator handle is only still set if the sprite read had not finished when the
            // command ended. Process clears it as soon as it sees the read complete, so this
            // releases whatever is left.
            if (m_isShow)
            {
                ProcessData_Image process = data as ProcessData_Image;
                if (process != null && process.readProgressHandle != null)
                {
                    process.readProgressHandle.Finish();
                    process.readProgressHandle = null;
                }
            }
        }

        //--------------------------------------------
        public class ProcessData_Image : ProcessData
        {
            /// <summary>
            /// True once the image has been created, or from the start for an alpha command.
            /// Process uses it to switch from loading and creating to waiting on the animation.
            /// </summary>
            public bool isCreate;
            /// <summary>
            /// Non-null only from the first poll that finds the read unfinished until the poll that
            /// sees it finished, or until FinishProcess.
            /// </summary>
            public KTUIRoot.ShowProcessingDelay_Handle readProgressHandle;	// 読み込み待ちハンドル
        };
        //--------------------------------------------
    }
}
