/*
 * Extension methods on GameObject for a 2D UI and sprite hierarchy. They read and write sorting
 * layers, layers, colors, renderers and cameras, find named descendants, measure rectangles and
 * bounds, and attach open, close and button-press effect components. Many helpers choose their
 * target by checking components in a fixed order, such as a SetSortingLayer component before a
 * Renderer, or a SpriteRenderer before the KTUI font, window, enemy sprite and child color
 * components. Many also recurse depth first through transform children. AddPushAnime and
 * CreateDisablePlate add children named "PushAnime" whose renderers CopyRenderer copies from the
 * target, and RemovePushAnime deletes every child with that name.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameObjectExtension
{
	/// <summary>
	/// Walks from obj up through its parents and reports the sorting values of the first object
	/// that has a SetSortingLayer component or, failing that, a Renderer. It returns true only when
	/// that object is obj itself. It returns false when the values come from an ancestor, or when
	/// the root is reached without a match; in that last case it reports "Default" with order 0.
	/// </summary>
	public static bool GetSortingLayer( this GameObject obj , out string sortingLayer , out int orderInLayer )
	{
		// The parent step runs only after the null-parent check at the bottom of the loop, so it
		// never follows a missing parent.
		for( bool result = true ; ; obj = obj.transform.parent.gameObject )
		{
			// A SetSortingLayer component wins over a Renderer on the same object.
			SetSortingLayer sortObj = obj.GetComponent<SetSortingLayer>();

			if( sortObj != null )
			{
				sortingLayer = sortObj.SortingLayer;
				orderInLayer = sortObj.OrderInLayer;
				return result;
			}
			
			Renderer renderObj = obj.GetComponent<Renderer>();

			if( renderObj != null )
			{
				sortingLayer = renderObj.sortingLayerName;
				orderInLayer = renderObj.sortingOrder;
				return result;
			}

			if( obj.transform.parent == null )
			{
				sortingLayer = "Default";
				orderInLayer = 0;
				return false;
			}

			// Any match found from here on belongs to an ancestor, so the result becomes false.
			result = false;
		}
	}
	/// <summary>
	/// Writes to exactly one place. It uses the existing SetSortingLayer component if there is one,
	/// otherwise the Renderer. If the object has neither, it adds a new SetSortingLayer component
	/// to hold the values.
	/// </summary>
	public static void SetSortingLayer( this GameObject obj , string sortingLayer , int orderInLayer )
	{
		if( obj.GetComponent<SetSortingLayer>() != null )
		{
			SetSortingLayer sortObj = obj.GetComponent<SetSortingLayer>();
			sortObj.SortingLayer = sortingLayer;
			sortObj.OrderInLayer = orderInLayer;
			return;
		}

		Renderer renderObj = obj.GetComponent<Renderer>();

		if( renderObj != null )
		{
			renderObj.sortingLayerName = sortingLayer;
			renderObj.sortingOrder = orderInLayer;
			return;
		}
		
		SetSortingLayer newSortObj = obj.AddComponent<SetSortingLayer>();
		newSortObj.SortingLayer = sortingLayer;
		newSortObj.OrderInLayer = orderInLayer;
	}

	/// <summary>
	/// Unlike SetSortingLayer, this writes to both the Renderer and the SetSortingLayer component
	/// when both exist, and does nothing when neither does.
	/// </summary>
	public static void SetSortingOrder( this GameObject gameObject , int nSortingOrder )
	{
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if( renderer != null )
		{
			renderer.sortingOrder = nSortingOrder;
		}

		SetSortingLayer setSortingLayer = gameObject.GetComponent<SetSortingLayer>();
		if( setSortingLayer != null )
		{
			setSortingLayer.OrderInLayer = nSortingOrder;
		}
	}

	/// <summary>
	/// Like SetSortingOrder, this updates the Renderer and the SetSortingLayer component together
	/// and adds nothing.
	/// </summary>
	public static void SetSortingLayerName( this GameObject gameObject , string sortingLayerName )
	{
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if( renderer != null )
		{
			renderer.sortingLayerName = sortingLayerName;
		}
		
		SetSortingLayer setSortingLayer = gameObject.GetComponent<SetSortingLayer>();
		if( setSortingLayer != null )
		{
			setSortingLayer.SortingLayer = sortingLayerName;
		}
	}
	
	/// <summary>
	/// Recursively sets the sorting layer name on the object and every descendant, leaving sorting
	/// orders untouched.
	/// </summary>
	public static void SetSortingLayerNameChildAll( this GameObject gameObject , string sortingLayerName )
	{
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if( renderer is SpriteRenderer )
		{
			var spriteRenderer = renderer as SpriteRenderer;
			spriteRenderer.sortingLayerName = sortingLayerName;
		}
		else if( renderer is MeshRenderer )
		{
			var meshRenderer = renderer as MeshRenderer;
			meshRenderer.sortingLayerName = sortingLayerName;
		}
		else if( gameObject.GetComponent<SetSortingLayer>() )
		{
			var setSortingLayer = gameObject.GetComponent<SetSortingLayer>();

			// A locked SetSortingLayer stops the walk here, so neither this object nor any of its
			// descendants is changed.
			if( setSortingLayer.isLock )
			{
				return;
			}
			setSortingLayer.SortingLayer = sortingLayerName;
		}

		foreach( Transform child in gameObject.transform )
		{
			child.gameObject.SetSortingLayerNameChildAll( sortingLayerName );
		}
	}
	
	/// <summary>
	/// Copies objBase's layer to this object and all descendants. It also sets their sorting layer
	/// and order from objBase's sorting values (found through GetSortingLayer, which may inherit
	/// them from an ancestor of objBase) plus nSortingOrderOffset.
	/// </summary>
	public static void SetLayerChildAll( this GameObject gameObject , GameObject objBase , int nSortingOrderOffset = 0 )
	{
		gameObject.layer = objBase.layer;
		
		string sortingLayer = null;
		int orderInLayer = -1;
		// objBase is queried again at every level of recursion, so the offset is never added
		// twice. For example, if objBase has order 5 and the offset is 1, every descendant gets
		// order 6, not 6, 7, 8 by depth.
		objBase.GetSortingLayer( out sortingLayer , out orderInLayer );
		orderInLayer += nSortingOrderOffset;

		if( sortingLayer != null )
		{
			// An empty layer name read back from a renderer is stored as "Default".
			if( sortingLayer == string.Empty )
			{
				sortingLayer = "Default";
			}
			Renderer renderObj = gameObject.GetComponent<Renderer>();
			if( renderObj != null )
			{
				renderObj.sortingLayerName = sortingLayer;
				renderObj.sortingOrder = orderInLayer;
			}
			else
			{
				SetSortingLayer sortObj = gameObject.GetComponent<SetSortingLayer>();
			
				if( sortObj != null )
				{
					// A locked SetSortingLayer keeps its sorting values and also stops the
					// recursion into its children. Its layer was already copied above.
					if( sortObj.isLock )
					{
						return;
					}
					sortObj.SortingLayer = sortingLayer;
					sortObj.OrderInLayer = orderInLayer;
				}
			}
		}

		foreach( Transform child in gameObject.transform )
		{
			child.gameObject.SetLayerChildAll( objBase , nSortingOrderOffset );
		}
	}

	/// <summary>
	/// Sets only the layer on the object and all descendants; sorting values are untouched.
	/// </summary>
	public static void SetLayerChildAll( this GameObject gameObject , int nLayer )
	{
		gameObject.layer = nLayer;
		foreach( Transform child in gameObject.transform )
		{
			child.gameObject.SetLayerChildAll( nLayer );
		}
	}

	/// <summary>
	/// Recursively shows or hides rendering. A Renderer is toggled through enabled; an object
	/// without one falls back to EffectSpriteStudio.isEnableRenderer.
	/// </summary>
	public static void EnableRendererChildAll( this GameObject gameObject , bool isEnable = true )
	{
		var renderer = gameObject.GetComponent<Renderer>();

		if( renderer != null )
		{
			renderer.enabled = isEnable;
		}
		else
		{
			var spriteStudio = gameObject.GetComponent<EffectSpriteStudio>();
			if( spriteStudio != null )
			{
				spriteStudio.isEnableRenderer = isEnable;
			}
		}

		foreach( Transform child in gameObject.transform )
		{
			child.gameObject.EnableRendererChildAll( isEnable );
		}
	}

	public static GameObject FindFromNameInChild( this GameObject parentObject , string name ,
		int nDepth = int.MaxValue )
	{
		// Pure pass-through to FindFromNameInChild2 with the same depth limit.
		GameObject obj = parentObject.FindFromNameInChild2( name , nDepth );

		return obj;
	}

	/// <summary>
	/// Depth-first, pre-order search by exact name that checks the object itself before its
	/// children. It returns the first match in child order, or null. nDepth 0 checks only the
	/// object; 1 also checks its direct children.
	/// </summary>
	public static GameObject FindFromNameInChild2( this GameObject parentObject , string name ,
		int nDepth = int.MaxValue )
	{
		if( parentObject.name == name )
		{
			return parentObject;
		}
		if( nDepth > 0 )
		{
			foreach( Transform child in parentObject.transform )
			{
				var objFind = child.gameObject.FindFromNameInChild2( name , nDepth-1 );
				if( objFind != null )
				{
					return objFind;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Searches only while cache is null, then stores the result in cache. Unity's overloaded null
	/// comparison treats a destroyed object as null, so a destroyed cached object triggers a new
	/// search. A failed search leaves cache null, so the next call searches again.
	/// </summary>
	public static GameObject FindFromNameInChildWithCache( this GameObject parentObject , string name ,
		ref GameObject cache , int nDepth = int.MaxValue )
	{
		if( cache != null )
		{
			return cache;
		}
		cache = parentObject.FindFromNameInChild( name , nDepth );
		return cache;
	}

	public static GameObject FindFromNameInChildWithCache< T >( this GameObject parentObject , string name ,
		ref Dictionary< T ,GameObject > cache , T key , int nDepth = int.MaxValue )
	{
		// The dictionary is created on first use through the ref parameter, so callers can pass a
		// null field.
		if( cache == null )
		{
			cache = new Dictionary<T, GameObject>();
		}

		GameObject objCache = null;
		// A stored null (a past miss, or a destroyed object) fails the != null test and is
		// searched again instead of being returned.
		if( cache.TryGetValue( key , out objCache ) && objCache != null )
		{
			return objCache;
		}

		objCache = parentObject.FindFromNameInChild( name , nDepth );
		cache[key] = objCache;
		return objCache;
	}

	/// <summary>
	/// Returns a width and height in world units. Without a Renderer, the transform's lossyScale is
	/// used as a box centred on the object. For example, lossyScale (2,4) at position (10,0) gives
	/// (9,-2,2,4) when global, or (-1,-2,2,4) when local.
	/// </summary>
	public static Rect GetRect( this GameObject obj , bool isGlobal = false )
	{
		Renderer renderObj = obj.GetComponent<Renderer>();
		if( renderObj == null )
		{
			if( isGlobal )
			{
				return new Rect(obj.transform.lossyScale.x * -0.5f + obj.transform.position.x ,
					obj.transform.lossyScale.y * -0.5f + obj.transform.position.y ,
					obj.transform.lossyScale.x , obj.transform.lossyScale.y  );
			}
			else
			{
				return new Rect(obj.transform.lossyScale.x * -0.5f,
					obj.transform.lossyScale.y * -0.5f ,
					obj.transform.lossyScale.x ,
					obj.transform.lossyScale.y );
			}
		}
		else if( isGlobal )
		{
			return new Rect( renderObj.bounds.min.x ,
				renderObj.bounds.min.y ,
				renderObj.bounds.size.x , renderObj.bounds.size.y  );
		}
		else
		{
			// Local mode shifts the world-space renderer bounds by the object's world position but
			// does not unscale them.
			return new Rect( renderObj.bounds.min.x - obj.transform.position.x,
				renderObj.bounds.min.y - obj.transform.position.y ,
				renderObj.bounds.size.x , renderObj.bounds.size.y  );
		}
	}

	/// <summary>
	/// Returns true only when a KTUIDrawFontSetting was found on obj and its Text was set.
	/// </summary>
	public static bool ChangeText( this GameObject obj , string text )
	{
		if(obj == null)
			return false;

		KTUIDrawFontSetting dfs = obj.GetComponent<KTUIDrawFontSetting>();
		if( dfs != null )
		{
			dfs.Text = text;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Looks up the named object among the parent and its descendants (the parent itself included)
	/// and sets its text. A missing name is silently ignored.
	/// </summary>
	public static void ChangeText( this GameObject parentObject , string name , string text )
	{

		var objText = parentObject.FindFromNameInChild( name );
		if( objText != null )
		{
			objText.ChangeText( text );
		}
	}
	public static GameObject FindTextObject( this GameObject parentObject )
	{
		// GetComponentInChildren checks the object itself before its descendants.
		var dfs = parentObject.GetComponentInChildren<KTUIDrawFontSetting>();
		if( dfs != null )
		{
			return dfs.gameObject;
		}
		return null;
	}

	public static void SetBlink( this GameObject obj , bool isBlink )
	{
		AnimationColorBlink blink = obj.GetComponent<AnimationColorBlink>();
		if( blink != null )
		{
			blink.Show( isBlink );
		}
	}

	/// <summary>
	/// Computes a local-space rectangle centred on the object. The scale applied is the object's
	/// lossyScale multiplied by a correction factor. The factor starts at 1; unless isParentScale
	/// is set, it becomes the reciprocal of the parent's lossyScale; unless isScale is set, it is
	/// replaced by the reciprocal of the object's own localScale. For example, with lossy 2, parent
	/// lossy 4 and local 0.5: isScale true gives 2×(1/4) = 0.5, and isScale false gives 2×(1/0.5) =
	/// 4.
	/// </summary>
	public static Rect GetBound( this GameObject obj , bool isScale = false , bool isParentScale = false )
	{
		float xScale = 1.0f;
		float yScale = 1.0f;
		if( isParentScale == false && obj.transform.parent != null )
		{
			float xParentScale = obj.transform.parent.lossyScale.x;
			float yParentScale = obj.transform.parent.lossyScale.y;
			// Reciprocals are taken only for scales above 0.00001. Zero and negative scales leave
			// the factor as it was.
			if( xParentScale > 0.00001f )
			{
				xScale *= 1.0f / xParentScale;
			}
			if( yParentScale > 0.00001f )
			{
				yScale *= 1.0f / yParentScale;
			}
		}

		if( isScale == false )
		{
			float xScale2 = obj.transform.localScale.x;
			float yScale2 = obj.transform.localScale.y;

			if( xScale2 > 0.00001f )
			{
				xScale = 1.0f / xScale2;
			}
			if( yScale2 > 0.00001f )
			{
				yScale = 1.0f / yScale2;
			}
		}

		// Repeats while KTUIBoundObject components redirect to another object. The correction
		// factor from the starting object is kept, but nScaleX and nScaleY are recomputed from
		// each object's own lossyScale.
		while(true)
		{
			KTUIBoundObject bound = obj.GetComponent<KTUIBoundObject>();
			float nScaleX = obj.transform.lossyScale.x * xScale;
			float nScaleY = obj.transform.lossyScale.y * yScale;

			if(bound == null)
			{
				Renderer renderer = obj.GetComponent<Renderer>();
				if(renderer is SpriteRenderer)
				{
					Sprite sprite = ( renderer as SpriteRenderer ).sprite;
					if(sprite == null)
					{
						return new Rect(0f,0f,0f,0f);
					}
					// The sprite's pixel size is divided by its pixelsPerUnit and centred. For
					// example, a 200×100 sprite at 100 pixels per unit with scale 1 gives
					// (-1,-0.5,2,1).
					return new Rect(-sprite.rect.width * nScaleX / sprite.pixelsPerUnit * 0.5f ,	
						-sprite.rect.height * nScaleY / sprite.pixelsPerUnit * 0.5f ,
						sprite.rect.width * nScaleX / sprite.pixelsPerUnit ,
						sprite.rect.height * nScaleY / sprite.pixelsPerUnit);
				}
				else if(obj.GetComponent<KTUIDrawWindow>() != null)
				{
					KTUIDrawWindow window = obj.GetComponent<KTUIDrawWindow>();
					return new Rect(window.size.x * -0.5f * nScaleX ,	window.size.y * -0.5f * nScaleY ,
						window.size.x * nScaleX , window.size.y * nScaleY );
				}
				else if(renderer is MeshRenderer)
				{
					MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
					if(meshFilter != null && meshFilter.mesh != null)
					{
						Mesh mesh = meshFilter.mesh;
						// Uses the mesh's own local bounds, which need not be centred on the
						// origin.
						return new Rect(mesh.bounds.min.x * nScaleX , meshFilter.mesh.bounds.min.y * nScaleY ,
							meshFilter.mesh.bounds.size.x * nScaleX , meshFilter.mesh.bounds.size.y * nScaleY);
					}
					else if(renderer != null)
					{
						// A MeshRenderer without a mesh falls back to a box of localScale size,
						// centred on the object.
						return new Rect(obj.transform.localScale.x * nScaleX * -0.5f,
							obj.transform.localScale.y * nScaleY * -0.5f,
							obj.transform.localScale.x * nScaleX , 
							obj.transform.localScale.y * nScaleY );
					}
				}
				else if(renderer != null)
				{
					// Any other renderer uses its world-space bounds multiplied by the scale.
					return new Rect(renderer.bounds.min.x * nScaleX ,
						renderer.bounds.min.y * nScaleY ,
						renderer.bounds.size.x * nScaleX , renderer.bounds.size.y * nScaleY);
				}
				// With no usable renderer, the rectangle is a unit square scaled and centred on
				// the object.
				return new Rect(-0.5f * nScaleX ,-0.5f * nScaleY, nScaleX ,	nScaleY );
			}

			if(bound.boundObject != null)
			{
				obj = bound.boundObject;
			}
			else
			{
				// The stored bound is shifted back by half its size. For example, bound (0,0,2,2)
				// at scale 1 gives (-1,-1,2,2).
				return new Rect((bound.bound.xMin + bound.bound.width * -0.5f) * nScaleX,
					(bound.bound.yMin + bound.bound.height * -0.5f) * nScaleY,
					bound.bound.width * nScaleX , bound.bound.height * nScaleY );
			}
		}
	}

	/// <summary>
	/// 计算bound
	/// </summary>
	public static Bounds CalcBounds( this GameObject parentObject )
	{
		// Unions the GetBound(true) rectangles of the direct children only, each offset by that
		// child's localPosition, into a flat Bounds with z 0. With no children, min and max both
		// stay at the origin.
		Bounds bounds = new Bounds();

		bool isFirst = true;
		float n2 = 0f;
		float n1 = 0f;
		float n3 = 0f;
		float n4 = 0f;

		float nScaleX = 1f;
		float nScaleY = 1f;
		// Both factors are 1, so the reciprocals below are also 1 and the child rectangles are
		// used unscaled.
		if( Mathf.Abs( nScaleX ) > 0.0001f && Mathf.Abs( nScaleY ) > 0.0001f )
		{
			nScaleX = 1.0f / nScaleX;
			nScaleY = 1.0f / nScaleY;

			foreach( Transform child in parentObject.transform )
			{
				// For example, a child rect (-1,-1,2,2) at localPosition (3,0) covers x 2 to 4,
				// and a child rect (-0.5,-0.5,1,1) at the origin covers x -0.5 to 0.5. The union
				// then has min (-0.5,-1) and max (4,1).
				Rect rect = child.gameObject.GetBound( true );
				float nMinX = ( rect.xMin + child.localPosition.x ) * nScaleX;
				float nMinY = ( rect.yMin + child.localPosition.y ) * nScaleY;
				float nMaxX = ( rect.xMax + child.localPosition.x ) * nScaleX;
				float nMaxY = ( rect.yMax + child.localPosition.y ) * nScaleY;

				// The first child seeds all four extremes, so the result is not pulled towards the
				// origin by the initial zeros.
				if( isFirst )
				{
					n2 = nMinX;
					n3 = nMaxX;
					n1 = nMinY;
					n4 = nMaxY;
					isFirst = false;
				}
				else
				{
					if( n2 > nMinX )
						n2 = nMinX;

					if( n1 > nMinY )
						n1 = nMinY;

					if( n3 < nMaxX )
						n3 = nMaxX;

					if( n4 < nMaxY )
						n4 = nMaxY;
				}
			}
		}

		// Setting min and then max leaves exactly (n2,n1) to (n3,n4), because each setter keeps
		// the other corner.
		bounds.min = new Vector3( n2 , n1 , 0 );
		bounds.max = new Vector3( n3 , n4 , 0 );

		return bounds;
	}

	/// <summary>
	/// obtain by Renderer
	/// </summary>
	public static Rect GetObjectRect( this GameObject obj )
	{
		float scaleX;
		float scaleY;
		scaleX = obj.transform.lossyScale.x;
		scaleY = obj.transform.lossyScale.y;

		Renderer render = obj.GetComponent<Renderer>();
		if( render == null || 
		    Mathf.Abs( scaleX ) < 0.0001f || 
		    Mathf.Abs( scaleY ) < 0.0001f )
		{
			return new Rect( 0f , 0f , 0f ,0f );
		}

		scaleX = 1f / scaleX;
		scaleY = 1f / scaleY;
		// Width and height are the differences of the scaled max and min offsets. For example,
		// bounds from x 1 to 5 at position 1 with scale 2 give x 0 and width 2.
		return new Rect( (render.bounds.min.x  - obj.transform.position.x) * scaleX,
		                (render.bounds.min.y - obj.transform.position.y) * scaleY, 
		                (render.bounds.max.x - obj.transform.position.x) * scaleX - 
		                (render.bounds.min.x - obj.transform.position.x) * scaleX ,
		                (render.bounds.max.y - obj.transform.position.y) * scaleY - 
		                (render.bounds.min.y - obj.transform.position.y) * scaleY );
	}

	/// <summary>
	/// 打开( 显示 ) window物件
	/// </summary>
	public static AnimationShow Open( this GameObject obj , SE_ID se = SE_ID.Default )
	{
		// Each call adds a fresh AnimationShow component. Repeated calls stack components instead
		// of reusing one.
		AnimationShow anime = obj.AddComponent<AnimationShow>();
		anime.animationTime.AbsoluteTime();
		// SE_ID.Default is replaced by the dialog sound. SE_ID.None is the only value that plays
		// nothing.
		if( se == SE_ID.Default )
		{
			se = SE_ID.Global_Dialog;
		}
		if( se != SE_ID.None )
		{
			SoundManager.Instance.PlaySE( se );
		}
		return anime;
	}
	/// <summary>
	/// 打开( 显示 ) window物件(从底部出现版)
	/// </summary>
	public static AnimationShow2 Open2( this GameObject obj , SE_ID se = SE_ID.Default )
	{
		// Same sequence as Open, but with the AnimationShow2 component.
		AnimationShow2 anime = obj.AddComponent<AnimationShow2>();
		anime.animationTime.AbsoluteTime();
		if( se == SE_ID.Default )
		{
			se = SE_ID.Global_Dialog;
		}
		if( se != SE_ID.None )
		{
			SoundManager.Instance.PlaySE( se );
		}
		return anime;
	}
	/// <summary>
	/// 打开( 显示 ) window物件
	/// </summary>
	public static AnimationCurve_Alpha Open3( this GameObject obj , SE_ID se = SE_ID.Default )
	{
		AnimationCurve_Alpha curveAlpha = obj.AddComponent<AnimationCurve_Alpha>();
		// A linear alpha curve from 0 at time 0 to 1 at time 1, so the object fades in.
		curveAlpha.curveAlpha = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f) );
		curveAlpha.animationTime.AbsoluteTime();
		if( se == SE_ID.Default )
		{
			se = SE_ID.Global_Dialog;
		}
		if( se != SE_ID.None )
		{
			SoundManager.Instance.PlaySE( se );
		}
		return curveAlpha;
	}

	/// <summary>
	/// 关闭( 隐藏 ) window物件
	/// </summary>
	public static void Close( this GameObject obj , GameObject objAnime = null )
	{
		// A KTUIWindowBase handles its own exit. Only objects without one get the generic hide
		// animation from CloseDirect.
		KTUIWindowBase window = obj.GetComponent<KTUIWindowBase>();
		if(window != null)
		{
			window.Exit();
		}
		else
		{
			CloseDirect( obj , objAnime );
		}
	}
	/// <summary>
	/// Plays an AnimationHide on objAnime, which defaults to obj itself.
	/// </summary>
	public static void CloseDirect( this GameObject obj , GameObject objAnime = null )
	{
		if(objAnime == null)
		{
			objAnime = obj;
		}
		// An existing AnimationHide means a close is already running, so a second call adds
		// nothing and sends no OnClose notifications.
		if(objAnime.GetComponent<AnimationHide>() == null)
		{
			AnimationHide anime = objAnime.AddComponent<AnimationHide>();
			anime.animationTime.AbsoluteTime();
			// When the animation runs on a different object, obj is handed to it as the object to
			// destroy.
			if(objAnime != obj)
			{
				anime.destroyGameObject = obj;
			}
		
			// Every ExMonoBehaviour on obj and its descendants is notified once through OnClose.
			var windows = obj.GetComponentsInChildren<ExMonoBehaviour>();
			if(windows != null)
			{
				for(int i = 0 ; i < windows.Length ; ++i )
				{
					windows[i].OnClose();
				}
			}
		}
	}

	/// <summary>
	/// 切换相机功能
	/// </summary>
	public static void EnableCameraAll( this GameObject obj , bool isEnable = true )
	{
		// Recursively turns camera rendering on or off. A CameraBase is driven through its
		// isRender flag and takes precedence over the plain Camera's enabled flag.
		var camera = obj.GetComponent<Camera>();
		if(obj.GetComponent<CameraBase>() != null)
		{
			obj.GetComponent<CameraBase>().isRender = isEnable;
		}
		else if(camera != null)
		{
			camera.enabled = isEnable;
		}

		foreach( Transform child in obj.transform )
		{
			child.gameObject.EnableCameraAll( isEnable );
		}
	}

	/// <summary>
	/// Prefers the camera of the first CameraBase whose culling mask includes this object's layer.
	/// It then falls back to any scene Camera whose mask does, and returns null if none matches.
	/// </summary>
	public static Camera GetCamera( this GameObject obj )
	{
		var cameraBase = obj.GetCameraBase();
		if(cameraBase != null)
			return cameraBase.GetComponent<Camera>();

		var cameraObjs = ( Camera[] )UnityEngine.Object.FindObjectsOfType( typeof( Camera ) );
		if( cameraObjs != null )
		{
			for( int i = 0 ; i < cameraObjs.Length ; ++i )
			{
				// For example, layer 8 tests bit 1 << 8 = 256 of the culling mask.
				if( ( cameraObjs[i].cullingMask & ( 1 << obj.layer ) ) != 0 )
				{
					return cameraObjs[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first CameraBase, in the order CameraBase.GetCameraList gives, whose Camera
	/// renders this object's layer.
	/// </summary>
	public static CameraBase GetCameraBase( this GameObject obj )
	{
		var cameraObjs = CameraBase.GetCameraList();
		if( cameraObjs != null )
		{
			for( int i = 0 ; i < cameraObjs.Length ; ++i )
			{
				var camera = cameraObjs[i].GetComponent<Camera>();
				if( ( camera.cullingMask & ( 1 << obj.layer ) ) != 0 )
				{
					return cameraObjs[i];
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Turns a BoxCollider into a MouseCollider with the same x and y center and size; the z parts
	/// are dropped by the Vector2 casts. Without a BoxCollider, it returns the existing
	/// MouseCollider, or null.
	/// </summary>
	public static MouseCollider GetCollider( this GameObject obj)
	{
		BoxCollider box = obj.GetComponent< BoxCollider >(); 
		if( box != null )
		{
			// Size and center are read before DestroyImmediate removes the box, which happens at
			// once rather than at the end of the frame.
			var size = ( Vector2 )box.size.Duplicate();
			var center = ( Vector2 )box.center.Duplicate();

			UnityEngine.Object.DestroyImmediate( box );
			MouseCollider result = obj.AddComponent< MouseCollider >();
			result.center = center;
			result.size = size ;
			return result;
		}
		return obj.GetComponent<MouseCollider>();
	}

	/// <summary>
	/// Returns the color of the first color source found. A SpriteRenderer wins; otherwise the font
	/// setting, window, enemy sprite renderer and child color components are tried in that order.
	/// If none exists, white is returned.
	/// </summary>
	public static Color GetObjectColor( this GameObject obj )
	{
		var r = obj.GetComponent<Renderer>();
		if( r is SpriteRenderer )
		{
			return ( r as SpriteRenderer ).color;
		}
		else
		{
			var dfs = obj.GetComponent<KTUIDrawFontSetting>();
			if(dfs != null)
			{
				return dfs.cTextColor;
			}
			
			var window = obj.GetComponent<KTUIDrawWindow>();
			if(window != null)
			{
				return window.color;
			}

			var enemySpriteRenderer = obj.GetComponent<EnemySpriteRenderer>();
			if(enemySpriteRenderer != null)
			{
				return enemySpriteRenderer.color;
			}

			var childColor = obj.GetComponent<KTUISetChildColor>();
			if(childColor != null)
			{
				return childColor.color;
			}
		}
		return Color.white;
	}
	
	/// <summary>
	/// Writes the color to the first source found, in the same order that GetObjectColor reads.
	/// Objects with none of these are left unchanged.
	/// </summary>
	public static void SetObjectColor( this GameObject obj , Color color )
	{
		var r = obj.GetComponent<Renderer>();
		if( r is SpriteRenderer )
		{
			( r as SpriteRenderer ).color = color;
		}
		else
		{
			var dfs = obj.GetComponent<KTUIDrawFontSetting>();
			if(dfs != null)
			{
				dfs.cTextColor = color;
				// The text frame keeps its own RGB and takes only the new alpha, so outlines fade
				// along with the text.
				dfs.cTextFrameColor = new Color( dfs.cTextFrameColor.r , dfs.cTextFrameColor.g , dfs.cTextFrameColor.b , color.a );
				return;
			}
			
			var window = obj.GetComponent<KTUIDrawWindow>();
			if(window != null)
			{
				window.color = color;
				return;
			}
			
			var enemySpriteRenderer = obj.GetComponent<EnemySpriteRenderer>();
			if(enemySpriteRenderer != null)
			{
				enemySpriteRenderer.color = color;
				return;
			}
			
			var childColor = obj.GetComponent<KTUISetChildColor>();
			if(childColor != null)
			{
				childColor.color = color;
				return;
			}
		}
	}

	/// <summary>
	/// Changes only alpha, using the same source order as SetObjectColor. For text, both the text
	/// color and the frame color get the new alpha.
	/// </summary>
	public static void SetObjectAlpha( this GameObject obj , float fAlpha )
	{
		var r = obj.GetComponent<Renderer>();
		if( r is SpriteRenderer )
		{
			var color = ( r as SpriteRenderer ).color;
			color.a = fAlpha;
			( r as SpriteRenderer ).color = color;
		}
		else
		{
			var dfs = obj.GetComponent<KTUIDrawFontSetting>();
			if(dfs != null)
			{
				var color = dfs.cTextColor;
				color.a = fAlpha;
				dfs.cTextColor = color;
				color = dfs.cTextFrameColor;
				color.a = fAlpha;
				dfs.cTextFrameColor = color;
				return;
			}
			
			var window = obj.GetComponent<KTUIDrawWindow>();
			if(window != null)
			{
				// The color field is written directly, which works because color is a field rather
				// than a property.
				window.color.a = fAlpha;
				return;
			}
			
			var enemySpriteRenderer = obj.GetComponent<EnemySpriteRenderer>();
			if(enemySpriteRenderer != null)
			{
				enemySpriteRenderer.color.a = fAlpha;
				return;
			}
			
			KTUISetChildColor childColor = obj.GetComponent<KTUISetChildColor>();
			if(childColor != null)
			{
				Color color = childColor.color;
				color.a = fAlpha;
				childColor.color = color;
				return;
			}
		}
	}

	/// <summary>
	/// Uses the shared sprite material from KTUIRoot when its instance exists. Otherwise the
	/// SpriteRenderer keeps Unity's default material.
	/// </summary>
	public static SpriteRenderer AddSpriteRenderer( this GameObject obj )
	{
		var render = obj.AddComponent<SpriteRenderer>();
		if( KTUIRoot.Instance != null )
		{
			render.sharedMaterial = KTUIRoot.Instance.materialSprite;
		}
		return render;
	}

	/// <summary>
	/// Builds a text object: a MeshFilter, a MeshRenderer with shadows off and no material, and a
	/// KTUIDrawFont set to normal, centred text.
	/// </summary>
	public static KTUIDrawFont AddTextComponect( this GameObject obj , string text = "" )
	{
		obj.AddComponent<MeshFilter>();
		MeshRenderer render = obj.AddComponent<MeshRenderer>();
		render.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		render.receiveShadows = false;
		render.material = null;
		var df = obj.AddComponent<KTUIDrawFont>();
		df.eFontType = FontType.Normal;
		df.eAnchor = TextAnchor.MiddleCenter;
		df.eAlignment = TextAlignment.Center;
		df.cFontTexture = null;
		df.Text = text;
		return df;
	}

	/// <summary>
	/// Turns the object into an orthographic camera that renders only the given layer into the
	/// game's default target texture, then adds and returns the CameraType component.
	/// </summary>
	public static CameraType AddCameraComponent< CameraType >( this GameObject obj , LayerID layer ,
		float fDepth = 0 , bool isOffsetClip = true )
		where CameraType : CameraBase
	{
		
		// The world z is read before the local z is zeroed, so the clip planes can be shifted by
		// the original depth.
		float z = obj.transform.position.z;
		if( isOffsetClip )
		{
			obj.transform.localPosition = new Vector3( obj.transform.localPosition.x , obj.transform.localPosition.y , 0f );
		}
		var camera = obj.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 4.8f;
		if( isOffsetClip )
		{
			// For example, a starting world z of -10 gives a near plane of 10.3 and a far plane of
			// 1010.
			camera.nearClipPlane = 0.3f - z;
			camera.farClipPlane = 1000f - z;
		}
		else
		{
			camera.nearClipPlane = 0.3f;
			camera.farClipPlane = 1000f;
		}
		// Nothing is cleared, so this camera draws over whatever earlier cameras left in the
		// target.
		camera.clearFlags = CameraClearFlags.Nothing;
		camera.depth = fDepth;
		camera.cullingMask = 1 << ( int )layer;
		camera.targetTexture = GameController.Instance.GetDefaultTargetTexture();
	
		return obj.AddComponent< CameraType >();
	}


	/// <summary>
	/// 是否在层级中处于激活状态
	/// </summary>
	public static bool isParentActive( this GameObject obj )
	{
		// True only when the object and all of its ancestors are active.
		return obj.activeInHierarchy;
		
	}


	/// <summary>
	/// Builds the path from the root down to the object, for example "Root/Canvas/Button" with the
	/// default separator. A null object gives an empty string.
	/// </summary>
	public static string GetFullName( this GameObject obj , string pathSeparater = "/" )
	{
		string fullName = string.Empty;
		while( obj != null )
		{
			if( fullName == string.Empty )
			{
				fullName = obj.name;
			}
			else
			{
				fullName = obj.name + pathSeparater + fullName;
			}
			
			if( obj.transform.parent != null )
			{
				obj = obj.transform.parent.gameObject;
			}
			else
			{
				obj = null;
			}
		}
		return fullName;
	}

	/// <summary>
	/// An empty name becomes the parent's name plus "_Child". The new object starts at the parent's
	/// origin with identity rotation and unit scale.
	/// </summary>
	public static GameObject CreateChildObject( this GameObject obj , string name = "" )
	{
		if( name == string.Empty )
		{
			name = obj.name + "_Child";
		}
		GameObject objChild = new GameObject( name );

		objChild.ToChildObject( obj );

		return objChild;
	}
	/// <summary>
	/// Setting transform.parent keeps the world pose, so the local values are reset afterwards to
	/// snap the object onto the parent. The layer and sorting then come from the new parent.
	/// </summary>
	public static void ToChildObject( this GameObject obj , GameObject parent )
	{
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		obj.SetLayerChildAll( parent );
	}
	/// <summary>
	/// Keeps the object's former local position, rotation and scale under the new parent, so its
	/// world pose changes with the parent.
	/// </summary>
	public static void ToChildObjectNCTrans( this GameObject obj , GameObject parent )
	{
		Vector3 position = obj.transform.localPosition;
		Quaternion rotation = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = position;
		obj.transform.localRotation = rotation;
		obj.transform.localScale = scale;
		obj.SetLayerChildAll( parent );
	}
	
	/// <summary>
	/// Places obj as a sibling of target with the same local pose, layer, sorting and name.
	/// </summary>
	public static void CloneTransform( this GameObject obj , GameObject target )
	{
		obj.transform.parent = target.transform.parent;
		obj.transform.localPosition = target.transform.localPosition;
		obj.transform.localRotation = target.transform.localRotation;
		obj.transform.localScale = target.transform.localScale;
		obj.SetLayerChildAll( target );
		obj.name = target.name;
	}

	/// <summary>
	/// Searches active objects depth first for the first one with a sprite or a KTUIDrawWindow,
	/// adds one dark plate to it, and returns the plate. Inactive objects are skipped along with
	/// their children. It returns null when nothing qualifies.
	/// </summary>
	public static GameObject CreateDisablePlate( this GameObject obj , float fZ )
	{
		if( obj.activeSelf )
		{
			var r = obj.GetComponent<Renderer>();
			if( ( r is SpriteRenderer ) && ( r as SpriteRenderer ).sprite != null )
			{
				return AddDisablePlate( obj , fZ );
			}
			else if( obj.GetComponent<KTUIDrawWindow>() != null )
			{
				return AddDisablePlate( obj , fZ );
			}
			else
			{
				foreach( Transform child in obj.transform )
				{
					var partsInfo = child.GetComponent<KTUIPartsInfo>();
					// Children whose KTUIPartsInfo contains "NoFlash" are skipped together with
					// their whole subtree.
					if( partsInfo == null || partsInfo.isContain("NoFlash") == false )
					{
						GameObject objResult = child.gameObject.CreateDisablePlate( fZ );
						if( objResult != null )
						{
							return objResult;
						}
					}
				}
			}
		}
		return null;
	}
	
	private static GameObject AddDisablePlate( GameObject objParent , float fZ )
	{
		// The "PushAnime" name lets RemovePushAnime find and delete this plate later.
		var objResult = objParent.CreateChildObject( "PushAnime" );
		// The local z offset of fZ minus the parent's world z puts the plate at world depth fZ
		// when the parent's z axis is unrotated and unscaled.
		objResult.transform.localPosition = new Vector3( 0f , 0f , fZ - objParent.transform.position.z );
		objResult.transform.localRotation = Quaternion.identity;
		objResult.transform.localScale = Vector3.one;
		Renderer src = objResult.CopyRenderer( objParent );
		if( src != null )
		{
			if( src is SpriteRenderer )
			{
				src.sharedMaterial = SpriteCorrecter.GetMaterial( SpriteCorrecter.MaterialID.SpriteSolid );
				( src as SpriteRenderer ).color = Color.black;
			}
			else if( objResult.GetComponent<KTUIDrawWindow>() != null )
			{
				src.sharedMaterial = SpriteCorrecter.GetMaterial( SpriteCorrecter.MaterialID.WindowSolid );
				objResult.GetComponent<KTUIDrawWindow>().color = Color.black;
			}
			// CreateChildObject copied sorting before any renderer existed, so it is copied again
			// now that CopyRenderer has added one.
			objResult.SetLayerChildAll( objParent );
		}
		return objResult;
	}


	/// <summary>
	/// Returns the smallest world z among objects with a Renderer in the subtree, or the incoming
	/// fZ (float.MaxValue by default) if there are none. Objects in ignoreList and those whose
	/// KTUIPartsInfo contains "IgnoreTopZ" are skipped together with their children.
	/// </summary>
	public static float GetTopZ( this GameObject obj , GameObject[] ignoreList = null , float fZ = float.MaxValue )
	{
		if( ignoreList != null && ignoreList.Find( obj ) >= 0 )
		{
			return fZ;
		}
		var partsInfo = obj.GetComponent<KTUIPartsInfo>();
		if( partsInfo != null && partsInfo.isContain("IgnoreTopZ") )
		{
			return fZ;
		}
		var r = obj.GetComponent<Renderer>();
		if( r != null )
		{
			if(fZ > obj.transform.position.z)
				fZ = obj.transform.position.z;
		}
		foreach( Transform child in obj.transform )
		{
			fZ = child.gameObject.GetTopZ( ignoreList , fZ );
		}
		return fZ;
	}

	/// <summary>
	/// Destroys every child named "PushAnime" and recurses into all other children. Destroy is
	/// deferred to the end of the frame, so the transform's children do not change while the loop
	/// runs.
	/// </summary>
	public static void RemovePushAnime( this GameObject obj )
	{
		foreach( Transform child in obj.transform )
		{
			if( child.name == "PushAnime" )
			{
				GameObject.Destroy( child.gameObject );
			}
			else
			{
				child.gameObject.RemovePushAnime();
			}
		}
	}


	/// <summary>
	/// 为GameObject自身以及所有带Render的子对象加焦点
	/// </summary>
	/// <returns>并没有执行过的话为False</returns>
	public static bool AddPushAnime( this GameObject obj , int nOrderOffset = 1 ,
		float fPower = 1.0f , KTUIButtonAnime.Type type = KTUIButtonAnime.Type.Both , float fScale = 1.0f )
	{
		// Only the first active object found depth first with a sprite or a KTUIDrawWindow gets
		// the effect. The search stops at the first success.
		if( obj.activeInHierarchy )
		{
			Renderer r = obj.GetComponent<Renderer>();
			if( r != null && ( r is SpriteRenderer ) && ( r as SpriteRenderer ).sprite != null )
			{
				AddPushAnime( obj , r as SpriteRenderer , nOrderOffset , fPower , type , fScale );
				return true;
			}
			KTUIDrawWindow window = obj.GetComponent<KTUIDrawWindow>();
			if( window != null )
			{
				AddPushAnime( obj , window , nOrderOffset , fPower , type , fScale );
				return true;
			}
			foreach( Transform child in obj.transform )
			{
				if( child.gameObject.AddPushAnime( nOrderOffset , fPower , type , fScale ) )
				{
					return true;
				}
			}
		}
		return false;
	}

	private static void AddPushAnime( GameObject objParent , KTUIDrawWindow w , int nOrderOffset ,
		float fPower , KTUIButtonAnime.Type type , float fScale )
	{
		// The window's declared size is used as its area.
		AddPushAnime( objParent , w.size , nOrderOffset , fPower , type ,fScale );
	}

	private static void AddPushAnime( GameObject objParent , SpriteRenderer r , int nOrderOffset ,
		float fPower , KTUIButtonAnime.Type type , float fScale )
	{
		// The sprite's pixel size times 0.01. For example, a 200×80 sprite gives (2, 0.8).
		AddPushAnime( objParent , new Vector2(r.sprite.rect.width , r.sprite.rect.height) * 0.01f,
			nOrderOffset , fPower ,
			type , fScale );
	}

	private static void AddPushAnime( GameObject objParent , Vector2 size , int nOrderOffset , float fPower ,
		KTUIButtonAnime.Type type , float fScale )
	{
		// Per-axis scale factors equal to the reciprocal of the world-space size, times fPower and
		// fScale. For example, size (2, 0.8) at unit scale with power 1 gives (0.5, 1.25).
		Vector2 scale = GetPushAnimeScale( objParent , size ) * fPower * fScale ;
		if( type == KTUIButtonAnime.Type.Both || type == KTUIButtonAnime.Type.Light )
		{
			// The Light effect is one object at scale 1 that lasts 0.35, independent of size.
			AddPushAnimeObject( objParent , KTUIButtonAnime.Type.Light ,
				0.35f , 1f , 1f , nOrderOffset , fPower );
		}
		
		if( type == KTUIButtonAnime.Type.Both || type == KTUIButtonAnime.Type.FlashOver )
		{
			// The FlashOver effect is three objects at 0.3, 0.5 and 0.7 of the scale factors, with
			// durations 0.75, 0.55 and 0.35. For example, a scale of (0.5, 1.25) yields (0.15,
			// 0.375), (0.25, 0.625) and (0.35, 0.875). Type Both adds all four objects.
			AddPushAnimeObject( objParent , KTUIButtonAnime.Type.FlashOver ,
				0.75f, scale.x * 0.3f, scale.y * 0.3f , nOrderOffset , fPower);
			AddPushAnimeObject( objParent , KTUIButtonAnime.Type.FlashOver ,
				0.55f, scale.x * 0.5f, scale.y * 0.5f , nOrderOffset , fPower);
			AddPushAnimeObject( objParent , KTUIButtonAnime.Type.FlashOver ,
				0.35f, scale.x * 0.7f, scale.y * 0.7f , nOrderOffset , fPower);

		}
	}

	private static Vector2 GetPushAnimeScale( GameObject obj , Vector2 size )
	{
		size.x *=obj.transform.lossyScale.x;
		size.y *=obj.transform.lossyScale.y;
		Vector2 scale = Vector2.one;
		// Axes at or below 0.001 keep a factor of 1 instead of a huge reciprocal.
		if( size.x > 0.001f )
			scale.x = 1.0f / size.x;
		
		if( size.y > 0.001f )
			scale.y = 1.0f / size.y;
		return scale;
	}

	private static GameObject AddPushAnimeObject( GameObject objParent , KTUIButtonAnime.Type type ,
		float fTime , float fScaleX , float fScaleY , int nOrderOffset , float fPower )
	{
		GameObject objAnime = new GameObject("PushAnime");
		objAnime.layer = objParent.layer;
		// Parenting keeps the world pose, so the local values are reset right after it to place
		// the effect exactly over its parent.
		objAnime.transform.parent = objParent.transform;
		objAnime.transform.localPosition = Vector3.zero;
		objAnime.transform.localRotation = Quaternion.identity;
		objAnime.transform.localScale = Vector3.one;
		Renderer src = objAnime.CopyRenderer( objParent );
		KTUIButtonAnime pushAnime = objAnime.AddComponent< KTUIButtonAnime >();
		pushAnime.type          = type;
		pushAnime.timeLength    = fTime;
		pushAnime.scaleX        = fScaleX;
		pushAnime.scaleY        = fScaleY;
		// The base strength is 0.7 for Light and 0.6 for FlashOver, scaled by fPower.
		pushAnime.power = ( type == KTUIButtonAnime.Type.Light ? 0.7f : 0.6f ) * fPower;
		if( src != null )
		{
			if( src is SpriteRenderer )
			{
				src.sharedMaterial = SpriteCorrecter.GetMaterial( SpriteCorrecter.MaterialID.SpriteWhite );
			}
			else if( objAnime.GetComponent<KTUIDrawWindow>() != null )
			{
				src.sharedMaterial = SpriteCorrecter.GetMaterial( SpriteCorrecter.MaterialID.WindowWhite );
			}
			Renderer depth = objParent.GetComponent<Renderer>();
			if( depth != null )
			{
				// The effect draws in the parent's sorting layer, nOrderOffset above it. For
				// example, parent order 3 with offset 1 gives 4.
				src.sortingLayerID = depth.sortingLayerID;
				src.sortingOrder = depth.sortingOrder + nOrderOffset;
			}
		}
		return objAnime;
	}

	/// <summary>
	/// Adds to obj a renderer that mirrors objSrc's. A SpriteRenderer source gets a new
	/// SpriteRenderer with the same sprite, color and material. A source with KTUIDrawWindow gets a
	/// MeshFilter, a shadowless MeshRenderer and a copied KTUIDrawWindow. Any other case returns
	/// null and adds nothing.
	/// </summary>
	public static Renderer CopyRenderer( this GameObject obj , GameObject objSrc )
	{
		Renderer src = objSrc.GetComponent<Renderer>();
		if( src != null )
		{
			if( src is SpriteRenderer )
			{
				var s = src as SpriteRenderer;
				var render = obj.AddSpriteRenderer();
				render.sprite = s.sprite;
				render.color = s.color;
				// The source's material replaces the KTUIRoot default that AddSpriteRenderer
				// assigned.
				render.sharedMaterial = s.sharedMaterial;
				return render;
			}
			else if( objSrc.GetComponent<KTUIDrawWindow>() != null )
			{
				obj.AddComponent<MeshFilter>();
				MeshRenderer render = obj.AddComponent<MeshRenderer>();
				render.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				render.receiveShadows = false;
				render.sharedMaterial = src.sharedMaterial;
				KTUIDrawWindow window = obj.AddComponent<KTUIDrawWindow>();
				window.Copy( objSrc.GetComponent<KTUIDrawWindow>() );
				return render;
			}
		}
		return null;
	}
}
