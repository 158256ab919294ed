/*
 * Holds a flat set of integer state for one event (event, level, difficulty, last attempted level,
 * remaining count, four order IDs, two order selections, five deck flags and a formation).
 * RecieveData fills it from the server's short-keyed NetworkData. OrderID and CheckDeckLocked map
 * a slot index onto one of the numbered properties, isValid treats the record as set once nEventID
 * is positive, and Clear resets it.
 */
using System;

[System.Serializable]
public class AssaultUserData : SavedBaseData
{
	public AssaultUserData(){
		nEventID = 0;
		nLevelID = 0;
		nDifficultyID = 0;
        nLastAttemptLevel = 0;
		nRemain = 0;

		nOrderID1 = 0;
		nOrderID2 = 0;
		nOrderID3 = 0;
		nOrderID4 = 0;

		nOrderSelect1 = 0;
		nOrderSelect2 = 0;

		nDeckFlag1 = 0;
		nDeckFlag2 = 0;
		nDeckFlag3 = 0;
		nDeckFlag4 = 0;
		nDeckFlag5 = 0;

		nSelectedFormation = 0;
	}

	public int nEventID { get; set; }
	public int nLevelID { get; set; }
	public int nDifficultyID { get; set; }
    public int nLastAttemptLevel { get; set; }
	public int nRemain { get; set; }

	public int nOrderID1 { get; set; }
	public int nOrderID2 { get; set; }
	public int nOrderID3 { get; set; }
	public int nOrderID4 { get; set; }

	public int nOrderSelect1 { get; set; }
	public int nOrderSelect2 { get; set; }

	public int nDeckFlag1 { get; set; }
	public int nDeckFlag2 { get; set; }
	public int nDeckFlag3 { get; set; }
	public int nDeckFlag4 { get; set; }
	public int nDeckFlag5 { get; set; }

	public int nSelectedFormation { get; set; }

	/// <summary>
	/// Wire shape whose short fields map one to one onto the properties above in RecieveData, e.g.
	/// eid to nEventID and fr to nSelectedFormation.
	/// </summary>
	public class NetworkData : NetworkData_Base{
		public int eid;
		public int lid;
		public int did;
		public int laid;
        public int rem;

		public int oid1;
		public int oid2;
		public int oid3;
		public int oid4;

		public int os1;
		public int os2;

		public int df1;
		public int df2;
		public int df3;
		public int df4;
		public int df5;

		public int fr;

        public NetworkData() { }
	}

	public override bool isValid ()
	{
		return (this != null) && (nEventID > 0);
	}

    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        // The cast yields null for any other NetworkData_Base subtype, and the first field read
        // then throws NullReferenceException.
        NetworkData data = _data as NetworkData;
        nEventID = data.eid;
        nLevelID = data.lid;
        nDifficultyID = data.did;
        nLastAttemptLevel = data.laid;
        nRemain = data.rem;

        nOrderID1 = data.oid1;
        nOrderID2 = data.oid2;
        nOrderID3 = data.oid3;
        nOrderID4 = data.oid4;

        nOrderSelect1 = data.os1;
        nOrderSelect2 = data.os2;

        nDeckFlag1 = data.df1;
        nDeckFlag2 = data.df2;
        nDeckFlag3 = data.df3;
        nDeckFlag4 = data.df4;
        nDeckFlag5 = data.df5;

        nSelectedFormation = data.fr;

        return this;
    }


	/// <summary>
	/// Index 0 to 3 selects nOrderID1 to nOrderID4; any other index, negatives included, yields 0.
	/// </summary>
	public int OrderID(int index){
		switch (index) {

		case 0:
			return nOrderID1;
		case 1:
			return nOrderID2;
		case 2:
			return nOrderID3;
		case 3:
			return nOrderID4;
		default:
			return 0;
		}
	}
	public bool CheckDeckLocked(int index){

		// Indices 40 and up are shifted down by 40, so 41 becomes 1 and checks nDeckFlag2, while
		// 45 becomes 5 and falls to the default false, as does any negative index.
		if (index >= 40) {
			index -= 40;
		}
		switch (index) {

		case 0:
			return nDeckFlag1 > 0;
		case 1:
			return nDeckFlag2 > 0;
		case 2:
			return nDeckFlag3 > 0;
		case 3:
			return nDeckFlag4 > 0;
		case 4:
			return nDeckFlag5 > 0;
		default:
			return false;
		}
	}
	public void Clear(){
		nEventID = 0;
		nLevelID = 0;
		nDifficultyID = 0;
        nLastAttemptLevel = 0;
		nRemain = 0;

		nOrderID1 = 0;
		nOrderID2 = 0;
		nOrderID3 = 0;
		nOrderID4 = 0;

		nOrderSelect1 = 0;
		nOrderSelect2 = 0;

		nDeckFlag1 = 0;
		nDeckFlag2 = 0;
		nDeckFlag3 = 0;
		nDeckFlag4 = 0;
		nDeckFlag5 = 0;

		// Unlike the constructor, which leaves nSelectedFormation at 0, Clear sets it to 40.
		nSelectedFormation = 40;
	}
}
