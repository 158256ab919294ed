/*
 * Puts a window on its own overlay layer with its own camera, so that it draws above the rest of
 * the UI. Setup is tried from Awake, Start and every Update until it succeeds. It waits while the
 * initAfter window is not yet set up. It then takes the first of the layers Overlap01 to Overlap03
 * that no registered window is using, adds itself to the static list and adds a camera. When all
 * three layers are taken, the object is put on the GUI layer and stays unregistered, and the
 * attempt is repeated on the next Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class KTUIMostTopWindow : MonoBehaviour
{
    /// <summary>
    /// Copied to the camera's hideBackCamera when the camera is added or its depth is set.
    /// </summary>
    public Boolean isHideBackCamera = false;
    /// <summary>
    /// Setup is held back until this window has finished its own setup, which controls the order in
    /// which windows claim layers.
    /// </summary>
    public KTUIMostTopWindow initAfter = null;
    /// <summary>
    /// Set only after registration, so OnDestroy removes only windows that were added to the list.
    /// </summary>
    private Boolean isAdd;
    private Boolean isSetup;
    [HideInInspector]
    public float fFixDepth = float.MinValue;

    void Awake()
    {
        this.Setup();
    }

    // Use this for initialization
    void Start()
    {
        this.Setup();
    }

    // Update is called once per frame
    void Update()
    {
        this.Setup();
    }

    private Boolean Setup()
    {
        if ( !this.isSetup )
        {
            // Returning false leaves isSetup unchanged, so the next Update tries again.
            if( ( this.initAfter != null ) && ( !this.initAfter.isSetup ) )
            {
                return false;
            }

            //レイヤーを割り当てる
            LayerID nLayer = GetUnusedLayer();
            if( nLayer == LayerID.Default )
            {
                nLayer = LayerID.GUI;
            }
            else
            {
                m_cList.Add( this );
                this.isAdd = true;

                KTUIEffectedCamera cameraEffected;
                // Without a fixed depth, the camera is placed 0.1 above the highest depth
                // CameraBase reports.
                if( this.fFixDepth < 0.0f )
                {
                    cameraEffected = gameObject.AddCameraComponent<KTUIEffectedCamera>( nLayer, CameraBase.GetMaxDepth() + 0.1f, true );
                }
                else
                {
                    cameraEffected = gameObject.AddCameraComponent<KTUIEffectedCamera>( nLayer, fFixDepth, true );
                    // A fixed-depth camera is flagged to ignore the top camera.
                    cameraEffected.isIgnoreTopCamera = true;
                }
                cameraEffected.hideBackCamera = isHideBackCamera;

                this.isSetup = true;
            }

            //Player 以外のレイヤーは、親が割り当てられているウインドウと同じにする
            gameObject.layer = (Int32)nLayer;
            gameObject.SetLayerChildAll( gameObject, (Int32)LayerID.Default );
        }

        return this.isSetup;
    }

    private void OnDestroy()
    {
        if( this.isAdd )
        {
            m_cList.Remove( this );
        }
    }

    /// <summary>
    /// カメラ深度セット
    /// </summary>
    /// <param name="fDepth"></param>
    public void SetCameraDepth( float fDepth )
    {
        // After setup the depth is applied straight to the camera; before setup it is stored for
        // Setup to use.
        if( this.isSetup )
        {
            if( GetComponent<Camera>() != null )
            {
                GetComponent<Camera>().depth = fDepth;
            }
            CameraBase cameraBase = GetComponent<CameraBase>();
            if( cameraBase != null )
            {
                cameraBase.isIgnoreTopCamera = true;
                cameraBase.hideBackCamera = isHideBackCamera;
            }
        }
        else
        {
            this.fFixDepth = fDepth;
        }
    }

    /// <summary>
    /// 未使用レイヤーを返す
    /// </summary>
    /// <returns></returns>
    public static LayerID GetUnusedLayer()
    {
        Int32 i;

        // Returns the first overlay layer from 01 to 03 that no registered window uses.
        for( LayerID nID = LayerID.Overlap01; nID <= LayerID.Overlap03; nID++ )
        {
            Boolean isUsing = false;
            // A layer counts as used when any registered window's object is currently on it.
            for( i = 0; i < m_cList.Length; i++ )
            {
                if( m_cList[i].gameObject.layer == (Int32)nID )
                {
                    isUsing = true;
                    break;
                }
            }

            if( isUsing == false )
            {
                return nID;
            }
        }
        // Default tells Setup that all three overlay layers are taken.
        return LayerID.Default;
    }

    /// <summary>
    /// Shared by every instance; it records which windows currently hold an overlay layer.
    /// </summary>
    protected static ScriptExistList<KTUIMostTopWindow> m_cList = new ScriptExistList<KTUIMostTopWindow>();
}
