/// <summary>
/// Weapon special effect record with a name, rubi, description and a linked special effect ID. The
/// specialEffect property looks up that effect and caches it.
/// </summary>
public class ConstWeaponSpecialEffect : ConstBaseData
{
	private ConstSpecialEffect __specialEffect_bak;
	/// <summary>
	/// Starting at -1 forces a lookup on first access, even for ID 0.
	/// </summary>
	private int __nSpecialEffectID_bak = -1;
	

	public ConstWeaponSpecialEffect()
	{
		nSpecialEffectID = 0;
	}

	public string name{get;set;}
	public string rubi{get;set;}
	public string description{get;set;}
	public int nSpecialEffectID{get;set;}


	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		name = data.RW(name);
		rubi = data.RW(rubi);
		description = data.RW(description);
		nSpecialEffectID = (int)data.RW_MS((uint)nSpecialEffectID);

		return true;
	}
	
	public ConstSpecialEffect specialEffect{
		get{
			if(nSpecialEffectID != __nSpecialEffectID_bak){
				__nSpecialEffectID_bak = nSpecialEffectID;
				__specialEffect_bak = ConstData.Instance.specialEffect[nSpecialEffectID];
			}
			return __specialEffect_bak;
		}
	}
}
