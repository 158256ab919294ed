/*
 * Sizes and places two KTUIDrawWindow frames, a button ribbon and a base plate, from the inspector
 * values. Awake and OnValidate both run Init and then UpdateSize, so inspector edits rebuild the
 * meshes at once. UpdateSize rebuilds a mesh only when the stored size differs from the requested
 * one. It always moves the base window relative to the button width.
 */
using UnityEngine;



/// <summary>
/// よく使いがちな背景リボンと飾り石の枠(VPSMats/VPS_Commonlabel の縮尺を合わせてある）
/// </summary>
public class CommonFrame : MonoBehaviour
{
    public KTUIDrawWindow buttonWindow;
    public KTUIDrawWindow baseWindow;
	public float widthButton = 5.0f;
	public float heightButton = 0.9f;
	
	public bool isDispBase = true;
	public float widthBase = 2.0f;
	public float heightBase = 0.3f;
	public float posyBase = -0.21f;

	void Awake()
	{
		Init();
        UpdateSize();
    }
	
	void OnValidate()
	{
		Init();
		UpdateSize(true);
    }
	
    void Update()
    {
        
    }
	
	/// <summary>
	/// Fixed edge sizes for both windows; it also forces the button height to 0.88, which differs
	/// from the default heightButton of 0.9, so the first UpdateSize rebuilds the button mesh.
	/// </summary>
	void Init()
	{
        // 2.0.0版guiTexture分の処理
        buttonWindow.sizeLT = new Vector2(32.0f, 0.0f);
        buttonWindow.sizeRB = new Vector2(32.0f, 0.0f);
		buttonWindow.size = new Vector2(buttonWindow.size.x, 0.88f);
        baseWindow.sizeLT = new Vector2(60.0f, 0.0f);
        baseWindow.sizeRB = new Vector2(16.0f, 0.0f);
    }
	
	void UpdateSize(bool isInOnValidate=false)
	{

		// Exact float comparison is used only to skip CreateMesh when nothing changed; the flag
		// tells CreateMesh whether it runs inside OnValidate.
		if(buttonWindow.size.x != widthButton || buttonWindow.size.y != heightButton)
		{
			buttonWindow.size = new Vector2(widthButton, heightButton);
			buttonWindow.CreateMesh(isInOnValidate);
		}
		
		baseWindow.GetComponent<Renderer>().enabled = isDispBase;
		// After sizing, the base x is 1.38 plus half the button growth over 5 minus half the base
		// growth over 2; for example, widthButton 6 and widthBase 3 give 1.38 + 0.5 - 0.5 = 1.38,
		// and z is set 0.01 below the button's z.
		if(baseWindow.size.x != widthBase || baseWindow.size.y != heightBase)
		{
			baseWindow.size = new Vector2(widthBase, heightBase);
			baseWindow.CreateMesh(isInOnValidate);
		}
		
		//ボタン欄の側面が 22 + 4 basewindow.x分  中心から左端に23残るので
		//基本位置が (飾り石の分) 232 + 22 + 4 から 727 + 10
		//branch基本位置より使わないなら(22 - 4) / 2分 
		baseWindow.transform.localPosition = new Vector3(1.38f + (buttonWindow.size.x - 5.0f) * 0.5f - (baseWindow.size.x - 2.0f) * 0.5f, posyBase, buttonWindow.transform.localPosition.z - 0.01f);
    }
	
    /// <summary>
    /// This toggles the whole base object, while isDispBase in UpdateSize only toggles its
    /// Renderer.
    /// </summary>
    public void ShowBase(bool isShow = true)
    {
        baseWindow.gameObject.SetActive(isShow);
    }

    public void HideBase()
    {
        ShowBase(false);
    }
}
