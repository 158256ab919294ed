/*
 * Plays a timed reveal sequence for a search result and then hands control to the search result
 * scene. It steps through EffectPlayerData one entry at a time and finishes on the last received
 * player. OnStart reads the result from GameWorkData and creates one face icon per entry. OnUpdate
 * then runs a state machine that builds the tiered background, ring and counter effects and plays
 * one player-file animation per entry, while coroutines handle loading, delayed background swaps
 * and star effects. Three parent objects, one per rarity tier, are shown or hidden by scaling them
 * between 0 and 1, and nNowRare tracks the current tier. The sequence cannot leave its first state
 * until WaitFaceDataRead has finished, and GoSearchResult does nothing before that point either.
 */
using System.Collections;
using UnityEngine;

public class SearchEffect : SceneMainBase
{
	/// <summary>
	/// Current step of the OnUpdate state machine; OnStart sets it to State_EffectStartWaitBack,
	/// and each case moves it forward.
	/// </summary>
	private SearchEffect.State state;

	/// <summary>
	/// Seconds added by AddTime. Several state changes reset it to 0, and so do tier-2 and tier-3
	/// rank-ups, so each timed wait counts from the last reset. WaitDelayEffect polls this same
	/// field.
	/// </summary>
	private float fTime;

	/// <summary>
	/// Number of received players. A value of 1 or less selects fTimePlayer and the single counter
	/// effects; anything larger selects fTimePlayer10 and the "10" counter effects.
	/// </summary>
	private int nPlayerNum;

	/// <summary>
	/// Parent for tier-1 effects. Scaling it to (0,0,1) hides every child and (1,1,1) shows them;
	/// the HR and SR parents below do the same for tiers 2 and 3.
	/// </summary>
	public GameObject objectEffectDelayR;

	public GameObject objectEffectDelayHR;

	public GameObject objectEffectDelaySR;

	/// <summary>
	/// Tier-1 background color; the silver and gold fields below are tiers 2 and 3. All three are
	/// created inactive and only switched on by rarity checks.
	/// </summary>
	private GameObject objectGacyaBgColor;

	public GameObject PrefabGacyaBgColor;

	private GameObject objectGacyaBgColorSilver;

	public GameObject PrefabGacyaBgColorSilver;

	private GameObject objectGacyaBgColorGold;

	public GameObject PrefabGacyaBgColorGold;

	/// <summary>
	/// Background sprite effect, reparented under objectEffectDelayR so it is visible only while
	/// the tier-1 parent is scaled up.
	/// </summary>
	private GameObject objectGacyaBgEffect;

	public GameObject PrefabGacyaBgEffect;

	/// <summary>
	/// Used by both tier 2 and tier 3. It is not placed under a delay parent, so it is shown and
	/// hidden with SetActive instead of by scaling.
	/// </summary>
	private GameObject objectGacyaBgSilverEffect;

	public GameObject PrefabGacyaBgSilverEffect;

	/// <summary>
	/// Counter bar and counter effects for the single-player path, one per tier. Each sits under
	/// its tier's delay parent, and one pair is told to finish when the last step starts.
	/// </summary>
	private GameObject objectGacyaCounterBarEffect;

	public GameObject PrefabGacyaCounterBarEffect;

	private GameObject objectGacyaCounterBarSilverEffect;

	public GameObject PrefabGacyaCounterBarSilverEffect;

	private GameObject objectGacyaCounterBarGoldEffect;

	public GameObject PrefabGacyaCounterBarGoldEffect;

	private GameObject objectGacyaCounterEffect;

	public GameObject PrefabGacyaCounterEffect;

	private GameObject objectGacyaCounterSilverEffect;

	public GameObject PrefabGacyaCounterSilverEffect;

	private GameObject objectGacyaCounterGoldEffect;

	public GameObject PrefabGacyaCounterGoldEffect;

	/// <summary>
	/// Counter effects used instead of the single ones when nPlayerNum is above 1, with the same
	/// tier layout.
	/// </summary>
	private GameObject objectGacyaCounterBar10Effect;

	public GameObject PrefabGacyaCounterBar10Effect;

	private GameObject objectGacyaCounterBar10SilverEffect;

	public GameObject PrefabGacyaCounterBar10SilverEffect;

	private GameObject objectGacyaCounterBar10GoldEffect;

	public GameObject PrefabGacyaCounterBar10GoldEffect;

	private GameObject objectGacyaCounter10Effect;

	public GameObject PrefabGacyaCounter10Effect;

	private GameObject objectGacyaCounter10SilverEffect;

	public GameObject PrefabGacyaCounter10SilverEffect;

	private GameObject objectGacyaCounter10GoldEffect;

	public GameObject PrefabGacyaCounter10GoldEffect;

	/// <summary>
	/// Ring effects for the three tiers, all built at once, each under its own delay parent.
	/// </summary>
	private GameObject objectGacyaRingsEffect;

	public GameObject PrefabGacyaRingsEffect;

	private GameObject objectGacyaRingsSilverEffect;

	public GameObject PrefabGacyaRingsSilverEffect;

	private GameObject objectGacyaRingsGoldEffect;

	public GameObject PrefabGacyaRingsGoldEffect;

	/// <summary>
	/// Instantiated fresh on each rank-up and, in the multi path, for each entry with an nIndex.
	/// The instances are not stored in any field.
	/// </summary>
	public GameObject PrefabGacya02Effect;

	/// <summary>
	/// Star shown on a rank-up. It is created only while this field is null and is placed at the
	/// posStar entry indexed by the entry's rarity.
	/// </summary>
	private GameObject objectGacyaStarEffect;

	public GameObject PrefabGacyaStarEffect;

	/// <summary>
	/// Both player files come from PrefabPlayerFile and receive the same player each step. Only the
	/// Anime one is given StartAnime, and its IsEndAnime paces the steps.
	/// </summary>
	private GameObject objectPlayerFileBase;

	private GameObject objectPlayerFileAnime;

	private GameObject objectPlayerFileDummy;

	private SearchPlayerFile scriptPlayerFileBase;

	private SearchPlayerFile scriptPlayerFileAnime;

	private SearchPlayerFile scriptPlayerFileDummy;

	public GameObject PrefabPlayerFile;

	public GameObject PrefabDummyFace;

	/// <summary>
	/// Object whose KTUISimpleColor is recolored by ChengeAlphaFrash.
	/// </summary>
	public GameObject objFlash;

	/// <summary>
	/// Per-step animation durations for the single-player path. Its length is the number of steps,
	/// so EffectPlayerData needs at least that many entries.
	/// </summary>
	public float[] fTimePlayer;

	/// <summary>
	/// Per-step durations for the multi-player path; its length likewise sets the step count.
	/// </summary>
	public float[] fTimePlayer10;

	/// <summary>
	/// Duration of the final target reveal. Entries with an nIndex use one third of it.
	/// </summary>
	public float fTimeTarget = 1f;

	/// <summary>
	/// Animation duration used for a step whose entry has bRankUp set.
	/// </summary>
	public float fTimeRank = 2f;

	/// <summary>
	/// Index of the next EffectPlayerData entry to reveal; it also indexes the timing arrays.
	/// </summary>
	private int nCount;

	/// <summary>
	/// ID of the last entry in PlayerData, shown at the end of the sequence.
	/// </summary>
	private int nTargetID;

	/// <summary>
	/// Starts at nStartRare and rises by 1 per rank-up. It picks which counter pair finishes, so a
	/// start of 1 with two rank-ups reaches 3 and finishes the gold pair.
	/// </summary>
	private int nNowRare;

	/// <summary>
	/// Received players. The last entry is the final reveal, and the multi path indexes this array
	/// with an entry's nIndex.
	/// </summary>
	public CReceiveData_SearchPlayer[] PlayerData;

	/// <summary>
	/// One entry per reveal step, carrying an ID, a rarity, a rank-up flag and an nIndex.
	/// </summary>
	public CReceiveData_SearchEffect[] EffectPlayerData;

	/// <summary>
	/// Overwritten in OnStart with the last player's level.
	/// </summary>
	private int nTargetLevel = 1;

	/// <summary>
	/// Starts at 10 so the minimum taken in OnStart can lower it. If EffectPlayerData is empty it
	/// stays 10, matches none of the 1/2/3 checks, and State_EffectStart takes its tier-1 branch.
	/// </summary>
	private int nStartRare = 10;

	/// <summary>
	/// One face icon per EffectPlayerData entry; WaitFaceDataRead polls these until they report
	/// isFinish.
	/// </summary>
	private GameObject[] arFaceIcon;

	/// <summary>
	/// Set once WaitFaceDataRead ends. Both the first state and GoSearchResult check it.
	/// </summary>
	private bool bFaceDataFinish;

	public GameObject objTapButton;

	/// <summary>
	/// Particle effects stored by CreateEffect and indexed by ParticleEffectKind; its length of 4
	/// matches NUM_ParticleEffectKind.
	/// </summary>
	private GameObject[] objParticleEffect = new GameObject[4];

	/// <summary>
	/// Makes State_EffectStartWaitBack start WaitDataRead only once, even though that case runs
	/// many times.
	/// </summary>
	private bool isFirst = true;

	public AudioClip seLightElement;

	public AudioClip seSpark;

	public AudioClip seStar;

	/// <summary>
	/// Played as a loop. It is stopped at the final reveal and again in GoSearchResult, and
	/// restarted on tier-3 rank-ups.
	/// </summary>
	public AudioClip seElementsLoop;

	public AudioClip seAdd;

	/// <summary>
	/// Indexed directly by an entry's rarity value, so it needs an element for every rarity that
	/// can rank up.
	/// </summary>
	public GameObject[] posStar;

	/// <summary>
	/// Same value as the fTime threshold WaitDelayEffect waits for.
	/// </summary>
	private const float fTimeDelay = 0.234f;

	/// <summary>
	/// Starts the temporary "Search" BGM, which GoSearchResult stops.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_ChangeScene();
		SoundManager.Instance.PlayTempBGM("Search", BGM_PACK_ID.Gacha);
		// Starts every particle slot empty, so the null checks before Destroy in the rank-up code
		// only see objects from CreateEffect.
		for (int i = 0; i < 4; i++)
		{
			this.objParticleEffect[i] = null;
		}
	}

	/// <summary>
	/// Copies the search result into fields and prepares face icons before the first OnUpdate runs.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		this.state = SearchEffect.State.State_EffectStartWaitBack;
		GameWorkData.SearchResultData searchResult = GameWorkData.Instance.SearchResult;
		this.nPlayerNum = searchResult.ReceivePlayer.Length;
		this.PlayerData = searchResult.ReceivePlayer;
		this.EffectPlayerData = searchResult.ReceiveEffect;
		// ReceivePlayer must hold at least one entry, or this index becomes -1 and throws.
		this.nTargetID = this.PlayerData[this.nPlayerNum - 1].nID;
		this.nTargetLevel = this.PlayerData[this.nPlayerNum - 1].nLevel;
		this.arFaceIcon = new GameObject[this.EffectPlayerData.Length];
		// Creates one face icon per entry and keeps the lowest rarity seen. For rarities 2, 1 and
		// 3, nStartRare ends as 1.
		for (int i = 0; i < this.EffectPlayerData.Length; i++)
		{
			GameObject objFace = UnityEngine.Object.Instantiate<GameObject>(this.PrefabDummyFace);
			FaceIcon faceIcon = objFace.GetComponent<FaceIcon>();
			faceIcon.isLarge = true;
			// The face ID comes from a PlayerData built from nothing but the entry's ID.
			PlayerData playerData = new PlayerData();
			playerData.id = this.EffectPlayerData[i].nID;
			faceIcon.faceID = playerData.nFaceID;
			this.arFaceIcon[i] = objFace;
			if (this.nStartRare > (int)this.EffectPlayerData[i].nRare)
			{
				this.nStartRare = (int)this.EffectPlayerData[i].nRare;
			}
		}
		// The reveal starts at the lowest tier; each rank-up in State_EffectDoing then adds 1.
		this.nNowRare = this.nStartRare;
	}

	/// <summary>
	/// Stops the BGM and the spark and loop SEs, then asks GameController to open the search
	/// result. Before face data finishes it returns without effect, so an early tap is dropped.
	/// </summary>
	private void GoSearchResult()
	{
		if (!this.bFaceDataFinish)
		{
			return;
		}
		this.state = SearchEffect.State.State_End;
		SoundManager.Instance.StopTempBGM("Search", true);
		SoundManager.Instance.StopSE(this.seSpark);
		SoundManager.Instance.StopSE(this.seElementsLoop);
		GameController.Instance.SceneReply_GoSearchResult();
	}

	/// <summary>
	/// Only "TapColButton" reacts, and it skips the rest of the sequence through GoSearchResult.
	/// </summary>
	public void OnPushButton(string name)
	{
		if (name == "TapColButton")
		{
			this.GoSearchResult();
		}
	}

	/// <summary>
	/// Loads effectID, then instantiates it as a child of this object at pos and stores it in the
	/// slot for kind. If the resource comes back null, the slot is left as it was.
	/// </summary>
	private IEnumerator CreateEffect(string effectID, Vector3 pos, SearchEffect.ParticleEffectKind kind)
	{
		ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();
		multiAsync.Add("Effect", SpriteEffectReader.Instance.Get(effectID), 1f, false);
		// Waits only when the read is still pending, so a resource that is already available is
		// used within the same call.
		if (!multiAsync.isFinish)
		{
			yield return base.StartCoroutine(multiAsync.WaitForReadEnd());
		}
		GameObject effectResource = multiAsync.GetResource("Effect") as GameObject;
		if (effectResource != null)
		{
			this.objParticleEffect[(int)kind] = UnityEngine.Object.Instantiate<GameObject>(effectResource);
			GameObjectExtension.ToChildObject(this.objParticleEffect[(int)kind], base.gameObject);
			this.objParticleEffect[(int)kind].transform.localPosition = pos;
		}
		yield break;
	}

	/// <summary>
	/// Advances the sequence by at most one case per frame; each case decides when to move state
	/// on.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();
		switch (this.state)
		{
		case SearchEffect.State.State_EffectStartWaitBack:
		{
			// Nothing happens until more than 0.1 s have passed. fTime is reset to 0 below, so
			// while face data is still loading this block repeats about every 0.1 s.
			this.AddTime();
			if (this.fTime <= 0.1f)
			{
				break;
			}
			// The null checks keep the repeated passes of this case from creating the objects
			// twice.
			if (this.objectGacyaBgEffect == null)
			{
				// Position and scale are set while the object is a child of this one. Assigning
				// transform.parent then keeps the world pose, so the effect stays in place but
				// follows the delay parent's scale.
				this.objectGacyaBgEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaBgEffect) as GameObject);
				this.objectGacyaBgEffect.transform.parent = base.transform;
				this.objectGacyaBgEffect.transform.localPosition = new Vector3(0f, 0f, 1f);
				this.objectGacyaBgEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
				this.objectGacyaBgEffect.transform.parent = this.objectEffectDelayR.transform;
				EffectSpriteStudio effect = this.objectGacyaBgEffect.AddComponent<EffectSpriteStudio>();
				effect.nLoopCount = 0;
				// Sorting offsets rise from 70 here to 80 for rings, 90 for counters and 100 for
				// the star.
				effect.nSortingLayerOffset = 70;
			}
			if (this.objectGacyaBgSilverEffect == null)
			{
				this.objectGacyaBgSilverEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaBgSilverEffect) as GameObject);
				this.objectGacyaBgSilverEffect.transform.parent = base.transform;
				this.objectGacyaBgSilverEffect.transform.localPosition = new Vector3(0f, 0f, 1f);
				this.objectGacyaBgSilverEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
				EffectSpriteStudio effect = this.objectGacyaBgSilverEffect.AddComponent<EffectSpriteStudio>();
				effect.nLoopCount = 0;
				effect.nSortingLayerOffset = 70;
				this.objectGacyaBgSilverEffect.SetActive(false);
			}
			if (this.objectGacyaBgColor == null)
			{
				// Color backgrounds sit at z 100 in the Default sorting layer at order 0.
				this.objectGacyaBgColor = (UnityEngine.Object.Instantiate(this.PrefabGacyaBgColor) as GameObject);
				this.objectGacyaBgColor.transform.parent = base.transform;
				this.objectGacyaBgColor.transform.localPosition = new Vector3(0f, 0f, 100f);
				SetSortingLayer setSortingLayer = this.objectGacyaBgColor.AddComponent<SetSortingLayer>();
				setSortingLayer.SortingLayer = "Default";
				setSortingLayer.OrderInLayer = 0;
				this.objectGacyaBgColor.SetActive(false);
			}
			if (this.objectGacyaBgColorSilver == null)
			{
				this.objectGacyaBgColorSilver = (UnityEngine.Object.Instantiate(this.PrefabGacyaBgColorSilver) as GameObject);
				this.objectGacyaBgColorSilver.transform.parent = base.transform;
				this.objectGacyaBgColorSilver.transform.localPosition = new Vector3(0f, 0f, 100f);
				SetSortingLayer setSortingLayer2 = this.objectGacyaBgColorSilver.AddComponent<SetSortingLayer>();
				setSortingLayer2.SortingLayer = "Default";
				setSortingLayer2.OrderInLayer = 0;
				this.objectGacyaBgColorSilver.SetActive(false);
			}
			if (this.objectGacyaBgColorGold == null)
			{
				this.objectGacyaBgColorGold = (UnityEngine.Object.Instantiate(this.PrefabGacyaBgColorGold) as GameObject);
				this.objectGacyaBgColorGold.transform.parent = base.transform;
				this.objectGacyaBgColorGold.transform.localPosition = new Vector3(0f, 0f, 100f);
				SetSortingLayer setSortingLayer3 = this.objectGacyaBgColorGold.AddComponent<SetSortingLayer>();
				setSortingLayer3.SortingLayer = "Default";
				setSortingLayer3.OrderInLayer = 0;
				this.objectGacyaBgColorGold.SetActive(false);
			}
			// Shows the color for the lowest rarity; any other nStartRare, such as 10, shows none.
			if (this.nStartRare == 1)
			{
				this.objectGacyaBgColor.SetActive(true);
			}
			else if (this.nStartRare == 2)
			{
				this.objectGacyaBgColorSilver.SetActive(true);
			}
			else if (this.nStartRare == 3)
			{
				this.objectGacyaBgColorGold.SetActive(true);
			}
			this.fTime = 0f;
			// Face loading starts once, on the first pass that gets past the 0.1 s wait.
			if (this.isFirst)
			{
				base.StartCoroutine(this.WaitDataRead());
				this.isFirst = false;
			}
			// The sequence moves on only after WaitDataRead has set the flag.
			if (this.bFaceDataFinish)
			{
				this.state = SearchEffect.State.State_EffectStartWaitRingBar;
			}
			break;
		}
		case SearchEffect.State.State_EffectStartWaitRingBar:
			this.AddTime();
			// After 0.4 s, builds the rings for all three tiers at the same position, each under
			// its own tier parent.
			if (this.fTime > 0.4f)
			{
				if (this.objectGacyaRingsEffect == null)
				{
					this.objectGacyaRingsEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaRingsEffect) as GameObject);
					this.objectGacyaRingsEffect.transform.parent = base.transform;
					this.objectGacyaRingsEffect.transform.localPosition = new Vector3(1.8f, -2f, 1f);
					this.objectGacyaRingsEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
					this.objectGacyaRingsEffect.transform.parent = this.objectEffectDelayR.transform;
					EffectSpriteStudio effect = this.objectGacyaRingsEffect.AddComponent<EffectSpriteStudio>();
					effect.nLoopCount = 0;
					effect.nSortingLayerOffset = 80;
				}
				if (this.objectGacyaRingsSilverEffect == null)
				{
					this.objectGacyaRingsSilverEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaRingsSilverEffect) as GameObject);
					this.objectGacyaRingsSilverEffect.transform.parent = base.transform;
					this.objectGacyaRingsSilverEffect.transform.localPosition = new Vector3(1.8f, -2f, 1f);
					this.objectGacyaRingsSilverEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
					this.objectGacyaRingsSilverEffect.transform.parent = this.objectEffectDelayHR.transform;
					EffectSpriteStudio effect = this.objectGacyaRingsSilverEffect.AddComponent<EffectSpriteStudio>();
					effect.nLoopCount = 0;
					effect.nSortingLayerOffset = 80;
				}
				if (this.objectGacyaRingsGoldEffect == null)
				{
					this.objectGacyaRingsGoldEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaRingsGoldEffect) as GameObject);
					this.objectGacyaRingsGoldEffect.transform.parent = base.transform;
					this.objectGacyaRingsGoldEffect.transform.localPosition = new Vector3(1.8f, -2f, 1f);
					this.objectGacyaRingsGoldEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
					this.objectGacyaRingsGoldEffect.transform.parent = this.objectEffectDelaySR.transform;
					EffectSpriteStudio effect = this.objectGacyaRingsGoldEffect.AddComponent<EffectSpriteStudio>();
					effect.nLoopCount = 0;
					effect.nSortingLayerOffset = 80;
				}
				// Only the counter set matching nPlayerNum is built. The other set's fields stay
				// null, and State_EffectDoing only touches the matching set.
				if (this.nPlayerNum <= 1)
				{
					if (this.objectGacyaCounterBarEffect == null)
					{
						this.objectGacyaCounterBarEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaCounterBarEffect) as GameObject);
						this.objectGacyaCounterBarEffect.transform.parent = base.transform;
						this.objectGacyaCounterBarEffect.transform.localPosition = new Vector3(0.25f, -1f, 1f);
						this.objectGacyaCounterBarEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						this.objectGacyaCounterBarEffect.transform.parent = this.objectEffectDelayR.transform;
						EffectSpriteStudio effect = this.objectGacyaCounterBarEffect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 90;
					}
					if (this.objectGacyaCounterEffect == null)
					{
						this.objectGacyaCounterEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaCounterEffect) as GameObject);
						this.objectGacyaCounterEffect.transform.parent = base.transform;
						this.objectGacyaCounterEffect.transform.localPosition = new Vector3(1.8f, -2f, 1f);
						this.objectGacyaCounterEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						this.objectGacyaCounterEffect.transform.parent = this.objectEffectDelayR.transform;
						EffectSpriteStudio effect = this.objectGacyaCounterEffect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 90;
					}
					if (this.objectGacyaCounterBarSilverEffect == null)
					{
						this.objectGacyaCounterBarSilverEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaCounterBarSilverEffect) as GameObject);
						this.objectGacyaCounterBarSilverEffect.transform.parent = base.transform;
						this.objectGacyaCounterBarSilverEffect.transform.localPosition = new Vector3(0.25f, -1f, 1f);
						this.objectGacyaCounterBarSilverEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						this.objectGacyaCounterBarSilverEffect.transform.parent = this.objectEffectDelayHR.transform;
						EffectSpriteStudio effect = this.objectGacyaCounterBarSilverEffect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 90;
					}
					if (this.objectGacyaCounterSilverEffect == null)
					{
						this.objectGacyaCounterSilverEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaCounterSilverEffect) as GameObject);
						this.objectGacyaCounterSilverEffect.transform.parent = base.transform;
						this.objectGacyaCounterSilverEffect.transform.localPosition = new Vector3(1.8f, -2f, 1f);
						this.objectGacyaCounterSilverEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						this.objectGacyaCounterSilverEffect.transform.parent = this.objectEffectDelayHR.transform;
						EffectSpriteStudio effect = this.objectGacyaCounterSilverEffect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 90;
					}
					if (this.objectGacyaCounterBarGoldEffect == null)
					{
						this.objectGacyaCounterBarGoldEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaCounterBarGoldEffect) as GameObject);
						this.objectGacyaCounterBarGoldEffect.transform.parent = base.transform;
						this.objectGacyaCounterBarGoldEffect.transform.localPosition = new Vector3(0.25f, -1f, 1f);
						this.objectGacyaCounterBarGoldEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						this.objectGacyaCounterBarGoldEffect.transform.parent = this.objectEffectDelaySR.transform;
						EffectSpriteStudio effect = this.objectGacyaCounterBarGoldEffect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 90;
					}
					if (this.objectGacyaCounterGoldEffect == null)
					{
						this.objectGacyaCounterGoldEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaCounterGoldEffect) as GameObject);
						this.objectGacyaCounterGoldEffect.transform.parent = base.transform;
						this.objectGacyaCounterGoldEffect.transform.localPosition = new Vector3(1.8f, -2f, 1f);
						this.objectGacyaCounterGoldEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						this.objectGacyaCounterGoldEffect.transform.parent = this.objectEffectDelaySR.transform;
						EffectSpriteStudio effect = this.objectGacyaCounterGoldEffect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 90;
					}
				}
				else
				{
					if (this.objectGacyaCounterBar10Effect == null)
					{
						this.objectGacyaCounterBar10Effect = (UnityEngine.Object.Instantiate(this.PrefabGacyaCounterBar10Effect) as GameObject);
						this.objectGacyaCounterBar10Effect.transform.parent = base.transform;
						this.objectGacyaCounterBar10Effect.transform.localPosition = new Vector3(0.25f, -1f, 1f);
						this.objectGacyaCounterBar10Effect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						this.objectGacyaCounterBar10Effect.transform.parent = this.objectEffectDelayR.transform;
						EffectSpriteStudio effect = this.objectGacyaCounterBar10Effect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 90;
					}
					if (this.objectGacyaCounter10Effect == null)
					{
						this.objectGacyaCounter10Effect = (UnityEngine.Object.Instantiate(this.PrefabGacyaCounter10Effect) as GameObject);
						this.objectGacyaCounter10Effect.transform.parent = base.transform;
						this.objectGacyaCounter10Effect.transform.localPosition = new Vector3(1.8f, -2f, 1f);
						this.objectGacyaCounter10Effect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						this.objectGacyaCounter10Effect.transform.parent = this.objectEffectDelayR.transform;
						EffectSpriteStudio effect = this.objectGacyaCounter10Effect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 90;
					}
					if (this.objectGacyaCounterBar10SilverEffect == null)
					{
						this.objectGacyaCounterBar10SilverEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaCounterBar10SilverEffect) as GameObject);
						this.objectGacyaCounterBar10SilverEffect.transform.parent = base.transform;
						this.objectGacyaCounterBar10SilverEffect.transform.localPosition = new Vector3(0.25f, -1f, 1f);
						this.objectGacyaCounterBar10SilverEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						this.objectGacyaCounterBar10SilverEffect.transform.parent = this.objectEffectDelayHR.transform;
						EffectSpriteStudio effect = this.objectGacyaCounterBar10SilverEffect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 90;
					}
					if (this.objectGacyaCounter10SilverEffect == null)
					{
						this.objectGacyaCounter10SilverEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaCounter10SilverEffect) as GameObject);
						this.objectGacyaCounter10SilverEffect.transform.parent = base.transform;
						this.objectGacyaCounter10SilverEffect.transform.localPosition = new Vector3(1.8f, -2f, 1f);
						this.objectGacyaCounter10SilverEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						this.objectGacyaCounter10SilverEffect.transform.parent = this.objectEffectDelayHR.transform;
						EffectSpriteStudio effect = this.objectGacyaCounter10SilverEffect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 90;
					}
					if (this.objectGacyaCounterBar10GoldEffect == null)
					{
						this.objectGacyaCounterBar10GoldEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaCounterBar10GoldEffect) as GameObject);
						this.objectGacyaCounterBar10GoldEffect.transform.parent = base.transform;
						this.objectGacyaCounterBar10GoldEffect.transform.localPosition = new Vector3(0.25f, -1f, 1f);
						this.objectGacyaCounterBar10GoldEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						this.objectGacyaCounterBar10GoldEffect.transform.parent = this.objectEffectDelaySR.transform;
						EffectSpriteStudio effect = this.objectGacyaCounterBar10GoldEffect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 90;
					}
					if (this.objectGacyaCounter10GoldEffect == null)
					{
						this.objectGacyaCounter10GoldEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaCounter10GoldEffect) as GameObject);
						this.objectGacyaCounter10GoldEffect.transform.parent = base.transform;
						this.objectGacyaCounter10GoldEffect.transform.localPosition = new Vector3(1.8f, -2f, 1f);
						this.objectGacyaCounter10GoldEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						this.objectGacyaCounter10GoldEffect.transform.parent = this.objectEffectDelaySR.transform;
						EffectSpriteStudio effect = this.objectGacyaCounter10GoldEffect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 90;
					}
				}
				// Hides all three tiers; State_EffectStart then scales one of them back up.
				this.objectEffectDelayR.transform.localScale = new Vector3(0f, 0f, 1f);
				this.objectEffectDelayHR.transform.localScale = new Vector3(0f, 0f, 1f);
				this.objectEffectDelaySR.transform.localScale = new Vector3(0f, 0f, 1f);
				this.fTime = 0f;
				this.state = SearchEffect.State.State_EffectStart;
			}
			break;
		case SearchEffect.State.State_EffectStart:
		{
			// Base is placed at z 10 and Anime at z 9, both under this object.
			this.objectPlayerFileBase = (UnityEngine.Object.Instantiate(this.PrefabPlayerFile) as GameObject);
			this.objectPlayerFileBase.transform.parent = base.transform;
			this.objectPlayerFileBase.transform.localPosition = new Vector3(0f, 1f, 10f);
			this.scriptPlayerFileBase = this.objectPlayerFileBase.GetComponent<SearchPlayerFile>();
			this.objectPlayerFileAnime = (UnityEngine.Object.Instantiate(this.PrefabPlayerFile) as GameObject);
			this.objectPlayerFileAnime.transform.parent = base.transform;
			this.objectPlayerFileAnime.transform.localPosition = new Vector3(0f, 1f, 9f);
			this.scriptPlayerFileAnime = this.objectPlayerFileAnime.GetComponent<SearchPlayerFile>();
			// Shows the tier for nStartRare and starts its particle effect. Tiers 2 and 3 share
			// objectGacyaBgSilverEffect and start the loop SE.
			if (this.nStartRare == 2)
			{
				this.objectGacyaBgSilverEffect.SetActive(true);
				this.objectGacyaBgColorSilver.SetActive(true);
				this.objectEffectDelayHR.transform.localScale = new Vector3(1f, 1f, 1f);
				base.StartCoroutine(this.CreateEffect("eff_p_0064", new Vector3(0f, 0f, 1f), SearchEffect.ParticleEffectKind.ParticleEffectKind_HR));
				SoundManager.Instance.PlaySE(this.seElementsLoop, 1f, true, 0f);
			}
			else if (this.nStartRare == 3)
			{
				this.objectGacyaBgSilverEffect.SetActive(true);
				this.objectGacyaBgColorGold.SetActive(true);
				this.objectEffectDelaySR.transform.localScale = new Vector3(1f, 1f, 1f);
				base.StartCoroutine(this.CreateEffect("eff_p_0065", new Vector3(0f, 0f, 1f), SearchEffect.ParticleEffectKind.ParticleEffectKind_SR));
				SoundManager.Instance.PlaySE(this.seElementsLoop, 1f, true, 0f);
			}
			else
			{
				// Covers rarity 1 and any value other than 2 or 3, including the initial 10.
				this.objectEffectDelayR.transform.localScale = new Vector3(1f, 1f, 1f);
				base.StartCoroutine(this.CreateEffect("eff_p_0063", new Vector3(0f, 0f, 1f), SearchEffect.ParticleEffectKind.ParticleEffectKind_NORMAL));
			}
			this.state = SearchEffect.State.State_EffectDoing;
			break;
		}
		case SearchEffect.State.State_EffectDoing:
		{
			// A step starts only when the Anime file reports its animation ended, so steps are
			// paced by animation length and not by fTime.
			this.AddTime();
			bool bRankUp = false;
			if (this.nPlayerNum <= 1)
			{
				// Single-player path, bounded by fTimePlayer.Length.
				if (this.scriptPlayerFileAnime.IsEndAnime() && this.nCount < this.fTimePlayer.Length)
				{
					// Rank-up step: plays the gacya_10 effect and SEs, and may change the tier's
					// particle and background.
					if (this.EffectPlayerData[this.nCount].bRankUp)
					{
						bRankUp = true;
						GameObject objEffect = UnityEngine.Object.Instantiate<GameObject>(this.PrefabGacya02Effect);
						objEffect.transform.parent = base.transform;
						objEffect.transform.localPosition = new Vector3(0f, 0f, 1f);
						objEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						EffectSpriteStudio effect = objEffect.AddComponent<EffectSpriteStudio>();
						effect.animationName = "gacya_10";
						SoundManager.Instance.PlaySE(SE_ID.Gacha_Chara_2, 1f, false, 0f);
						SoundManager.Instance.PlaySE(this.seLightElement, 1f, false, 0f);
						// Tier 2 loads the HR particle and removes the tier-1 one in slot 0. It
						// resets fTime so WaitDelayEffect swaps the background 0.234 s later.
						if (this.EffectPlayerData[this.nCount].nRare == 2)
						{
							base.StartCoroutine(this.CreateEffect("eff_p_0064", new Vector3(0f, 0f, 1f), SearchEffect.ParticleEffectKind.ParticleEffectKind_HR));
							if (this.objParticleEffect[0] != null)
							{
								UnityEngine.Object.Destroy(this.objParticleEffect[0]);
							}
							SoundManager.Instance.PlaySE(this.seElementsLoop, 1f, true, 0f);
							this.fTime = 0f;
						}
						else if (this.EffectPlayerData[this.nCount].nRare == 3)
						{
							base.StartCoroutine(this.CreateEffect("eff_p_0065", new Vector3(0f, 0f, 1f), SearchEffect.ParticleEffectKind.ParticleEffectKind_SR));
							if (this.objParticleEffect[1] != null)
							{
								UnityEngine.Object.Destroy(this.objParticleEffect[1]);
							}
							SoundManager.Instance.StopSE(this.seElementsLoop);
							SoundManager.Instance.PlaySE(this.seElementsLoop, 1f, true, 0f);
							this.fTime = 0f;
						}
						// Rarities other than 2 and 3 leave fTime unchanged. If more than 0.234 s
						// have passed since the last reset, the swap runs at once, since the
						// coroutine checks before its first yield.
						base.StartCoroutine(this.WaitDelayEffect((int)this.EffectPlayerData[this.nCount].nRare));
						// The star is created only while the field is null and is placed at
						// posStar for the entry's rarity.
						if (this.objectGacyaStarEffect == null && this.EffectPlayerData[this.nCount].nRare >= 0)
						{
							this.objectGacyaStarEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaStarEffect) as GameObject);
							this.objectGacyaStarEffect.transform.parent = base.transform;
							this.objectGacyaStarEffect.transform.localPosition = this.posStar[(int)this.EffectPlayerData[this.nCount].nRare].transform.localPosition;
							this.objectGacyaStarEffect.transform.localScale = new Vector3(0.012f, 0.012f, 1f);
							effect = this.objectGacyaStarEffect.AddComponent<EffectSpriteStudio>();
							effect.nSortingLayerOffset = 100;
							effect.m_isAutoLoopFinish = true;
							// When the star animation ends, this gives the rank-up star to any
							// player file still showing a silhouette.
							base.StartCoroutine(this.WaitRankUpEffectEnd(effect));
							SoundManager.Instance.PlaySE(this.seStar, 1f, false, 0f);
						}
						// Counts rank-ups, not the entry's rarity, so the tier at the end is
						// nStartRare plus the number of rank-ups.
						this.nNowRare++;
					}
					else
					{
						SoundManager.Instance.PlaySE(SE_ID.Gacha_Chara_1, 1f, false, 0f);
					}
					// Normal steps show a silhouette for fTimePlayer[nCount] with the small
					// animation. Rank-ups show the player normally for fTimeRank with the rank-up
					// animation; Base gets the same player but no animation.
					this.scriptPlayerFileAnime.SetPlayer(this.EffectPlayerData[this.nCount].nID, (!bRankUp) ? SearchPlayerFile.EPlayerType.ePlayerSilhouette : SearchPlayerFile.EPlayerType.ePlayerNormal, 1);
					this.scriptPlayerFileAnime.StartAnime((!bRankUp) ? this.fTimePlayer[this.nCount] : this.fTimeRank, (!bRankUp) ? SearchPlayerFile.EAnimeType.eAnimeTypeSmall : SearchPlayerFile.EAnimeType.eAnimeTypeRankUp);
					this.scriptPlayerFileBase.SetPlayer(this.EffectPlayerData[this.nCount].nID, (!bRankUp) ? SearchPlayerFile.EPlayerType.ePlayerSilhouette : SearchPlayerFile.EPlayerType.ePlayerNormal, 1);
					this.nCount++;
					// After the last step, the counter pair for nNowRare is told to finish its
					// loop: 1 or less is normal, 2 is silver, and above 2 is gold.
					if (this.nCount >= this.fTimePlayer.Length)
					{
						if (this.nNowRare <= 1)
						{
							EffectSpriteStudio effectBar = this.objectGacyaCounterBarEffect.GetComponent<EffectSpriteStudio>();
							effectBar.m_isAutoLoopFinish = true;
							EffectSpriteStudio effectCounter = this.objectGacyaCounterEffect.GetComponent<EffectSpriteStudio>();
							effectCounter.m_isAutoLoopFinish = true;
						}
						else if (this.nNowRare <= 2)
						{
							EffectSpriteStudio effectBar = this.objectGacyaCounterBarSilverEffect.GetComponent<EffectSpriteStudio>();
							effectBar.m_isAutoLoopFinish = true;
							EffectSpriteStudio effectCounter = this.objectGacyaCounterSilverEffect.GetComponent<EffectSpriteStudio>();
							effectCounter.m_isAutoLoopFinish = true;
						}
						else
						{
							EffectSpriteStudio effectBar = this.objectGacyaCounterBarGoldEffect.GetComponent<EffectSpriteStudio>();
							effectBar.m_isAutoLoopFinish = true;
							EffectSpriteStudio effectCounter = this.objectGacyaCounterGoldEffect.GetComponent<EffectSpriteStudio>();
							effectCounter.m_isAutoLoopFinish = true;
						}
						this.state = SearchEffect.State.State_EffectEnd;
					}
				}
			}
			else if (this.scriptPlayerFileAnime.IsEndAnime() && this.nCount < this.fTimePlayer10.Length)
			{
				// Multi-player path: same rank-up handling as above, but bounded by fTimePlayer10
				// and using the "10" counters.
				if (this.EffectPlayerData[this.nCount].bRankUp)
				{
					bRankUp = true;
					GameObject objEffect = UnityEngine.Object.Instantiate<GameObject>(this.PrefabGacya02Effect);
					objEffect.transform.parent = base.transform;
					objEffect.transform.localPosition = new Vector3(0f, 0f, 1f);
					objEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
					EffectSpriteStudio effect = objEffect.AddComponent<EffectSpriteStudio>();
					effect.animationName = "gacya_10";
					SoundManager.Instance.PlaySE(SE_ID.Gacha_Chara_2, 1f, false, 0f);
					SoundManager.Instance.PlaySE(this.seLightElement, 1f, false, 0f);
					if (this.EffectPlayerData[this.nCount].nRare == 2)
					{
						base.StartCoroutine(this.CreateEffect("eff_p_0064", new Vector3(0f, 0f, 1f), SearchEffect.ParticleEffectKind.ParticleEffectKind_HR));
						if (this.objParticleEffect[0] != null)
						{
							UnityEngine.Object.Destroy(this.objParticleEffect[0]);
						}
						SoundManager.Instance.PlaySE(this.seElementsLoop, 1f, true, 0f);
						this.fTime = 0f;
					}
					else if (this.EffectPlayerData[this.nCount].nRare == 3)
					{
						base.StartCoroutine(this.CreateEffect("eff_p_0065", new Vector3(0f, 0f, 1f), SearchEffect.ParticleEffectKind.ParticleEffectKind_SR));
						if (this.objParticleEffect[1] != null)
						{
							UnityEngine.Object.Destroy(this.objParticleEffect[1]);
						}
						SoundManager.Instance.StopSE(this.seElementsLoop);
						SoundManager.Instance.PlaySE(this.seElementsLoop, 1f, true, 0f);
						this.fTime = 0f;
					}
					base.StartCoroutine(this.WaitDelayEffect((int)this.EffectPlayerData[this.nCount].nRare));
					if (this.objectGacyaStarEffect == null && this.EffectPlayerData[this.nCount].nRare >= 0)
					{
						this.objectGacyaStarEffect = (UnityEngine.Object.Instantiate(this.PrefabGacyaStarEffect) as GameObject);
						this.objectGacyaStarEffect.transform.parent = base.transform;
						this.objectGacyaStarEffect.transform.localPosition = this.posStar[(int)this.EffectPlayerData[this.nCount].nRare].transform.localPosition;
						this.objectGacyaStarEffect.transform.localScale = new Vector3(0.012f, 0.012f, 1f);
						effect = this.objectGacyaStarEffect.AddComponent<EffectSpriteStudio>();
						effect.nSortingLayerOffset = 100;
						effect.m_isAutoLoopFinish = true;
						base.StartCoroutine(this.WaitRankUpEffectEnd(effect));
						SoundManager.Instance.PlaySE(this.seStar, 1f, false, 0f);
					}
					this.nNowRare++;
				}
				else
				{
					SoundManager.Instance.PlaySE(SE_ID.Gacha_Chara_1, 1f, false, 0f);
				}
				// An entry with nIndex other than -1 is linked to PlayerData[nIndex]. It is shown
				// normally at that player's level with the large animation for fTimeTarget/3,
				// about 0.33 s when fTimeTarget is 1.
				if (this.EffectPlayerData[this.nCount].nIndex != -1)
				{
					this.scriptPlayerFileAnime.SetPlayer(this.EffectPlayerData[this.nCount].nID, SearchPlayerFile.EPlayerType.ePlayerNormal, (int)this.PlayerData[(int)this.EffectPlayerData[this.nCount].nIndex].nLevel);
					this.scriptPlayerFileAnime.StartAnime(this.fTimeTarget / 3f, SearchPlayerFile.EAnimeType.eAnimeTypeLarge);
					this.scriptPlayerFileBase.SetPlayer(this.EffectPlayerData[this.nCount].nID, SearchPlayerFile.EPlayerType.ePlayerNormal, (int)this.PlayerData[(int)this.EffectPlayerData[this.nCount].nIndex].nLevel);
					// This spawns another gacya_10 effect, so a rank-up entry that also has an
					// nIndex plays two.
					GameObject objEffect = UnityEngine.Object.Instantiate<GameObject>(this.PrefabGacya02Effect);
					objEffect.transform.parent = base.transform;
					objEffect.transform.localPosition = new Vector3(0f, 0f, 1f);
					objEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
					EffectSpriteStudio effect = objEffect.AddComponent<EffectSpriteStudio>();
					effect.animationName = "gacya_10";
					SoundManager.Instance.PlaySE(SE_ID.Gacha_Chara_2, 1f, false, 0f);
					SoundManager.Instance.PlaySE(this.seLightElement, 1f, false, 0f);
				}
				else
				{
					// Entries without an nIndex follow the single-player display rules, using
					// fTimePlayer10.
					this.scriptPlayerFileAnime.SetPlayer(this.EffectPlayerData[this.nCount].nID, (!bRankUp) ? SearchPlayerFile.EPlayerType.ePlayerSilhouette : SearchPlayerFile.EPlayerType.ePlayerNormal, 1);
					this.scriptPlayerFileAnime.StartAnime((!bRankUp) ? this.fTimePlayer10[this.nCount] : this.fTimeRank, (!bRankUp) ? SearchPlayerFile.EAnimeType.eAnimeTypeSmall : SearchPlayerFile.EAnimeType.eAnimeTypeRankUp);
					this.scriptPlayerFileBase.SetPlayer(this.EffectPlayerData[this.nCount].nID, (!bRankUp) ? SearchPlayerFile.EPlayerType.ePlayerSilhouette : SearchPlayerFile.EPlayerType.ePlayerNormal, 1);
				}
				this.nCount++;
				// Same end-of-steps handling as the single path, using the "10" counter pairs.
				if (this.nCount >= this.fTimePlayer10.Length)
				{
					if (this.nNowRare <= 1)
					{
						EffectSpriteStudio effectBar = this.objectGacyaCounterBar10Effect.GetComponent<EffectSpriteStudio>();
						effectBar.m_isAutoLoopFinish = true;
						EffectSpriteStudio effectCounter = this.objectGacyaCounter10Effect.GetComponent<EffectSpriteStudio>();
						effectCounter.m_isAutoLoopFinish = true;
					}
					else if (this.nNowRare <= 2)
					{
						EffectSpriteStudio effectBar = this.objectGacyaCounterBar10SilverEffect.GetComponent<EffectSpriteStudio>();
						effectBar.m_isAutoLoopFinish = true;
						EffectSpriteStudio effectCounter = this.objectGacyaCounter10SilverEffect.GetComponent<EffectSpriteStudio>();
						effectCounter.m_isAutoLoopFinish = true;
					}
					else
					{
						EffectSpriteStudio effectBar = this.objectGacyaCounterBar10GoldEffect.GetComponent<EffectSpriteStudio>();
						effectBar.m_isAutoLoopFinish = true;
						EffectSpriteStudio effectCounter = this.objectGacyaCounter10GoldEffect.GetComponent<EffectSpriteStudio>();
						effectCounter.m_isAutoLoopFinish = true;
					}
					this.state = SearchEffect.State.State_EffectEnd;
				}
			}
			break;
		}
		case SearchEffect.State.State_EffectEnd:
			// Waits for the last step's animation, then reveals the target player at its level
			// with the large animation for fTimeTarget and the decide particle.
			if (this.scriptPlayerFileAnime.IsEndAnime())
			{
				SoundManager.Instance.StopSE(this.seElementsLoop);
				this.scriptPlayerFileAnime.SetPlayer(this.nTargetID, SearchPlayerFile.EPlayerType.ePlayerNormal, this.nTargetLevel);
				this.scriptPlayerFileAnime.StartAnime(this.fTimeTarget, SearchPlayerFile.EAnimeType.eAnimeTypeLarge);
				this.scriptPlayerFileBase.SetPlayer(this.nTargetID, SearchPlayerFile.EPlayerType.ePlayerNormal, this.nTargetLevel);
				this.state = SearchEffect.State.State_EffectEndWait;
				this.fTime = 0f;
				base.StartCoroutine(this.CreateEffect("eff_p_0066", new Vector3(0f, 0f, 1f), SearchEffect.ParticleEffectKind.ParticleEffectKind_DECIDE));
				SoundManager.Instance.PlaySE(this.seSpark, 1f, true, 0f);
				SoundManager.Instance.PlaySE(this.seLightElement, 1f, false, 0f);
				SoundManager.Instance.PlaySE(this.seAdd, 1f, false, 0f);
			}
			break;
		// Passes on to the next state on the following frame.
		case SearchEffect.State.State_EffectEndWait:
			this.state = SearchEffect.State.State_EffectEndMoveSceneWait;
			break;
		case SearchEffect.State.State_EffectEndMoveSceneWait:
			this.AddTime();
			// After 6 s, opens the result scene. bFaceDataFinish is already true here, because the
			// first state needed it, so GoSearchResult does not return early.
			if (this.fTime > 6f)
			{
				this.GoSearchResult();
				this.state = SearchEffect.State.State_End;
			}
			break;
		case SearchEffect.State.State_End:
			break;
		}
	}

	/// <summary>
	/// Sets bFaceDataFinish only after WaitFaceDataRead has ended, including by its timeout.
	/// </summary>
	private IEnumerator WaitDataRead()
	{
		yield return base.StartCoroutine(this.WaitFaceDataRead());
		this.bFaceDataFinish = true;
		yield break;
	}

	/// <summary>
	/// Waits for the star animation to end, then updates only the player files that are still
	/// silhouettes.
	/// </summary>
	private IEnumerator WaitRankUpEffectEnd(EffectSpriteStudio studio)
	{
		AnimationStatus status = studio.GetStatus();
		yield return base.StartCoroutine(status.WaitEnd());
		if (this.scriptPlayerFileBase.playerType == SearchPlayerFile.EPlayerType.ePlayerSilhouette)
		{
			this.scriptPlayerFileBase.RankupRareStarActive();
		}
		if (this.scriptPlayerFileAnime.playerType == SearchPlayerFile.EPlayerType.ePlayerSilhouette)
		{
			this.scriptPlayerFileAnime.RankupRareStarActive();
		}
		yield break;
	}

	/// <summary>
	/// Waits until fTime passes 0.234 s, then switches the visible tier. It checks before its first
	/// yield, so an fTime already past the threshold switches at once.
	/// </summary>
	private IEnumerator WaitDelayEffect(int nRare)
	{
		while (this.fTime <= 0.234f)
		{
			yield return null;
		}
		switch (nRare)
		{
		// Rarity 1 only turns on the tier-1 color.
		case 1:
			this.objectGacyaBgColor.SetActive(true);
			break;
		// Rarity 2 hides the tier-1 color and parent, then shows the silver background and the HR
		// parent.
		case 2:
			this.objectGacyaBgColor.SetActive(false);
			this.objectEffectDelayR.transform.localScale = new Vector3(0f, 0f, 1f);
			this.objectGacyaBgSilverEffect.SetActive(true);
			this.objectGacyaBgColorSilver.SetActive(true);
			this.objectEffectDelayHR.transform.localScale = new Vector3(1f, 1f, 1f);
			break;
		// Rarity 3 hides tiers 1 and 2, keeps the shared silver background effect on, and shows
		// the gold color and the SR parent. Any other value changes nothing.
		case 3:
			this.objectGacyaBgColor.SetActive(false);
			this.objectEffectDelayR.transform.localScale = new Vector3(0f, 0f, 1f);
			this.objectGacyaBgColorSilver.SetActive(false);
			this.objectEffectDelayHR.transform.localScale = new Vector3(0f, 0f, 1f);
			this.objectGacyaBgSilverEffect.SetActive(true);
			this.objectGacyaBgColorGold.SetActive(true);
			this.objectEffectDelaySR.transform.localScale = new Vector3(1f, 1f, 1f);
			break;
		}
		yield break;
	}

	/// <summary>
	/// Shows a processing indicator tied to rate, then updates every face icon each frame until all
	/// report isFinish or the wait limit is reached.
	/// </summary>
	private IEnumerator WaitFaceDataRead()
	{
		SearchEffect.SearchEffectProgressRate rate = new SearchEffect.SearchEffectProgressRate();
		KTUIRoot.ShowProcessingDelay_Handle readProgressHandle = KTUIRoot.ShowProcessingDelay(1f, true, rate);
		float fWaitTime = 0f;
		bool isFinish;
		do
		{
			isFinish = true;
			int nFinish = 0;
			// UpdateImmediate is called on every icon each pass, and finished ones are counted
			// again each time.
			for (int i = 0; i < this.arFaceIcon.Length; i++)
			{
				this.arFaceIcon[i].GetComponent<FaceIcon>().UpdateImmediate();
				if (this.arFaceIcon[i].GetComponent<FaceIcon>().isFinish)
				{
					nFinish++;
				}
			}
			// Progress is the finished fraction; 3 of 4 icons gives 0.75. With no icons, nFinish 0
			// still meets the length 0, so the loop ends on the first pass.
			rate.fReadRate = (float)nFinish / (float)this.arFaceIcon.Length;
			isFinish = (nFinish >= this.arFaceIcon.Length);
			if (!isFinish)
			{
				yield return null;
				fWaitTime += Time.deltaTime;
				// The limit counts Time.deltaTime, not GameMath.DeltaTime, and ends the wait after
				// more than 15 s even if some icons are unfinished.
				if (fWaitTime > 15f)
				{
					isFinish = true;
				}
			}
		}
		while (!isFinish);
		// Forcing 1 lets IsFinish report true before the indicator is closed.
		rate.fReadRate = 1f;
		readProgressHandle.Finish();
		yield break;
	}

	/// <summary>
	/// Sets objFlash's KTUISimpleColor to white with the given alpha; nothing in this class calls
	/// it.
	/// </summary>
	public void ChengeAlphaFrash(float fAlpha)
	{
		Color color = new Color(1f, 1f, 1f, fAlpha);
		KTUISimpleColor simpleColor = this.objFlash.GetComponent<KTUISimpleColor>();
		simpleColor.color = color;
	}

	/// <summary>
	/// Advances fTime by GameMath.DeltaTime. Only the states that call this move the timer forward.
	/// </summary>
	public void AddTime()
	{
		this.fTime += GameMath.DeltaTime();
	}

	/// <summary>
	/// Listed in the order the sequence passes through them.
	/// </summary>
	private enum State
	{
		State_None,
		State_EffectStartWaitBack,
		State_EffectStartWaitRingBar,
		State_EffectStart,
		State_EffectDoing,
		State_EffectEnd,
		State_EffectEndWait,
		State_EffectEndMoveSceneWait,
		State_End
	}

	/// <summary>
	/// Progress object passed to ShowProcessingDelay and filled in by WaitFaceDataRead.
	/// </summary>
	public class SearchEffectProgressRate : ProgressInterface
	{
		/// <summary>
		/// Volatile, so each read sees the latest value written, even from another thread.
		/// </summary>
		public volatile float fReadRate;

		public float GetProgress() => this.fReadRate;

		/// <summary>
		/// Uses 0.999 instead of 1, so the final value of 1 always counts as finished.
		/// </summary>
		public bool IsFinish() => this.fReadRate > 0.999f;
	}

	/// <summary>
	/// Values index objParticleEffect; NUM_ParticleEffectKind gives the slot count of 4.
	/// </summary>
	private enum ParticleEffectKind
	{
		ParticleEffectKind_NORMAL,
		ParticleEffectKind_HR,
		ParticleEffectKind_SR,
		ParticleEffectKind_DECIDE,
		NUM_ParticleEffectKind
	}
}
