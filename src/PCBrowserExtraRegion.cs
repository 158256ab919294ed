/*
 * Camera-derived component holding the layout and selection state of an extra region beside the
 * main view in the PC browser. It keeps screen widths and offsets, region rectangles, the selected
 * region type, and the panel scripts and prefabs it works with, and a static Instance accessor
 * exposes the shared object.
 */
using UnityEngine;

public class PCBrowserExtraRegion : CameraBase
{
    private static PCBrowserExtraRegion __instance;

    /// <summary>
    /// None means no region; the private currentRegionType starts at None while the requested
    /// nSelectExtraRegionType defaults to PlayerListMain.
    /// </summary>
    public enum ExtraRegionType { 
        None, PlayerListMain, PlayerListBattle, SearchAppeal, TalkHistory, PlayerListPassive, 
    };


    private static string           __objectname = "CameraPCBrowserExtraRegion";
    public RenderTexture            extraRegionTexture;

    /// <summary>
    /// wxMainScreen plus wxScreen equals wxFullScreen (420 + 340 = 760), so the main and extra
    /// widths add up to the full width; change the three together.
    /// </summary>
    public  float                   wxFullScreen               = 760.0f;                                           // @CONST フルスクリーン.
    public  float                   wxMainScreen               = 420.0f;                                           // @CONST メインのみ.
    public  float                   wxScreen                   = 340.0f;                                           // @CONST フルガウィンドウ.

    public  float                   wyScreen                   = 630.0f;                                           // フルスクリーンのとき.

    public  Rect                    mainRegionRect;
    public  Rect                    extraRegionRect;
    public  Vector3                 extraRegionLeftEdgePos;                                                        // 開始横位置.
    public  float                   wxOffset;
    public  float                   wyOffset;

    public  bool                    isCalcNormalScreenRect;
    public  ExtraRegionType         nSelectExtraRegionType     = ExtraRegionType.PlayerListMain;                  // リジョンタイプ.

    public  CameraBase              innerCamera;                                                                   // インナーカメラ.
    /// <summary>
    /// Set to ask for the region's contents to be redrawn.
    /// </summary>
    public  bool                    isRefreshRequired;                                                             // リフレッシュ要求.

    public  GameObject              objectMouseManager;                                                            // PCBrowserExtraRegionマウスマネージャー.
    public  PCBrowserMouseManager   scriptMouseManager;

    public  bool                    doesNestScriptStartsAtTalk;                                                    // 会話シーンでのネストスクリプトの初回起動をカットするか.
    public  int                     inScreenNumChangeCounter;                                                      // 会話シーンでの会話勝人数の増減の監視用.

    private float                   fullScreenSwitchingParamX;                                                     // スイッチングパラメータ X(ワイド).

    private GameController.GameScene        currentGameScene;

    public  bool    shouldShowSearchAppeal;

    public  int     nCurrentSearchCategory;

    /// <summary>
    /// Starts true, so the object begins in the full-screen state.
    /// </summary>
    private bool    isInFullScreen      = true;
    private ExtraRegionType currentRegionType   = ExtraRegionType.None;
    private GameObject  objectCurrentLayout;
    public  bool         bSearchPlayerUpdate    = false; // 強制的に表示更新要求.
    public PCBrowserPlayerStatus.eDispInfo   nSelectPlayerStatusInfo;

    // プレイヤーレベル上げ用

    public  int nCurrentPassiveCategory;   // カテゴリを選択

    public  GameObject         prefabMenu;
    
    public PCBrowserPlayerListMain  scriptPlayerListMain;
    public PCBrowserPlayerListBattle scriptPlayerListBattle;
    public  PCBrowserSearchAppeal   scriptSearchAppeal;
    private PCBrowserTalkHistory    scriptTalkHistory;
    public  PCBrowserPlayerListPassive    scriptPlayerListPassive;

    /// <summary>
    /// 未使用警告の抑制
    /// </summary>
    private void KeepCompilerQuiet()
    {
        // Each empty if only reads one private field, which is enough for the compiler to treat it
        // as used; none of the branches does anything.
        if ( __objectname != null )
        {
        }

        if ( (bool)__instance )
        {
        }

        if ( fullScreenSwitchingParamX > 0.0f )
        {
        }

        if ( currentGameScene == GameController.GameScene.None)
        {
        }

        if ( isInFullScreen )
        {
        }

        if ( currentRegionType == ExtraRegionType.None)
        {
        }

        if ( objectCurrentLayout != null )
        {
        }

        if ( scriptTalkHistory != null )
        {
        }
    }


    /// <summary>
    /// Returns the static field as it stands, so callers get null until it is set.
    /// </summary>
    public static PCBrowserExtraRegion Instance { get { return __instance; }}
}
