/*
 * Keeps the wanted status-bar and navigation-bar states, the dim flag and the two bar colours in
 * static fields, and pushes them to the current Android activity window through Unity's Java
 * bridge. Each setter that changes a value rebuilds the whole picture. applyUIStates builds the
 * window flags and system UI visibility bits from all fields at once, and applyUIColors posts both
 * colours. The static constructor runs both once, on first use of the class. Native calls are
 * queued onto the Android UI thread, and the queued methods read the cached static fields when
 * they run, not a value captured when they were posted.
 */
using UnityEngine;

internal class ApplicationChrome
{
	/// <summary>
	/// Unknown is the starting value for both bars. applyUIStatesAndroid has no case for it, so a
	/// bar in Unknown adds no bits.
	/// </summary>
	public enum States
	{
		Unknown,
		Visible,
		VisibleOverContent,
		TranslucentOverContent,
		Hidden
	}

	/// <summary>
	/// Opaque black in ARGB. While both colours equal this,
	/// WINDOW_FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS stays unset.
	/// </summary>
	private const uint DEFAULT_BACKGROUND_COLOR = 0xFF000000;

	/// <summary>
	/// Bit values for the decor view's setSystemUiVisibility. They are OR-ed together into one
	/// mask.
	/// </summary>
	private const int VIEW_SYSTEM_UI_FLAG_VISIBLE = 0;

	private const int VIEW_SYSTEM_UI_FLAG_LOW_PROFILE = 1;

	private const int VIEW_SYSTEM_UI_FLAG_HIDE_NAVIGATION = 2;

	private const int VIEW_SYSTEM_UI_FLAG_FULLSCREEN = 4;

	private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE = 256;

	private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 512;

	private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 1024;

	private const int VIEW_SYSTEM_UI_FLAG_IMMERSIVE = 2048;

	private const int VIEW_SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 4096;

	/// <summary>
	/// The window flags take their numbers from the view constants of equal value, as the trailing
	/// hex shows.
	/// </summary>
	private static int WINDOW_FLAG_FULLSCREEN = VIEW_SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN; // 0x400

	private static int WINDOW_FLAG_FORCE_NOT_FULLSCREEN = VIEW_SYSTEM_UI_FLAG_IMMERSIVE; // 0x800

	private static int WINDOW_FLAG_LAYOUT_IN_SCREEN = VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE; // 0x100

	private static int WINDOW_FLAG_TRANSLUCENT_STATUS = 0x04000000;

	private static int WINDOW_FLAG_TRANSLUCENT_NAVIGATION = 0x08000000;

	/// <summary>
	/// int.MinValue is only the top bit, 0x80000000, held in a signed int.
	/// </summary>
	private static int WINDOW_FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS = int.MinValue;

	/// <summary>
	/// Last values handed to the native side. They are compared so unchanged values cause no
	/// UI-thread post. Both start at 0, so a computed 0 is never sent.
	/// </summary>
	private static int systemUiVisibilityValue;

	private static int flagsValue;

	private static States _statusBarState = States.Unknown;

	private static States _navigationBarState = States.Unknown;

	private static uint _statusBarColor = DEFAULT_BACKGROUND_COLOR;

	private static uint _navigationBarColor = DEFAULT_BACKGROUND_COLOR;

	/// <summary>
	/// These are remembered across a switch to Hidden. Hiding a bar whose last shown state was
	/// TranslucentOverContent keeps its translucent window flag.
	/// </summary>
	private static bool _isStatusBarTranslucent;

	private static bool _isNavigationBarTranslucent;

	private static bool _dimmed;

	/// <summary>
	/// With both states Unknown and default colours, the flags and visibility both come out 0 and
	/// match the cached zeros. Only the fullscreen reset and the colour post take effect here.
	/// </summary>
	static ApplicationChrome()
	{
		applyUIStates();
		applyUIColors();
	}

	/// <summary>
	/// Assigning the current value does nothing. Any change rebuilds both masks from every field.
	/// </summary>
	public static States navigationBarState
	{
		get { return _navigationBarState; }
		set
		{
			if (_navigationBarState != value)
			{
				_navigationBarState = value;
				applyUIStates();
			}
		}
	}

	public static States statusBarState
	{
		get { return _statusBarState; }
		set
		{
			if (_statusBarState != value)
			{
				_statusBarState = value;
				applyUIStates();
			}
		}
	}

	public static bool dimmed
	{
		get { return _dimmed; }
		set
		{
			if (_dimmed != value)
			{
				_dimmed = value;
				applyUIStates();
			}
		}
	}

	/// <summary>
	/// Colours are posted first, then states are rebuilt, because the top-bit window flag depends
	/// on whether either colour differs from the default.
	/// </summary>
	public static uint statusBarColor
	{
		get { return _statusBarColor; }
		set
		{
			if (_statusBarColor != value)
			{
				_statusBarColor = value;
				applyUIColors();
				applyUIStates();
			}
		}
	}
	
	public static uint navigationBarColor
	{
		get { return _navigationBarColor; }
		set
		{
			if (_navigationBarColor != value)
			{
				_navigationBarColor = value;
				applyUIColors();
				applyUIStates();
			}
		}
	}
	
	private static void applyUIStates()
	{
        //アンドロイド版を適用する
        applyUIStatesAndroid();
	}

	private static void applyUIColors()
	{
        // アンドロイド版を適用する
        applyUIColorsAndroid();
	}

	private static void applyUIStatesAndroid()
	{
		// Note: to cover off all possibilities for controlling the system UI visibility
		// and the window flags controlling system UI visibility, this initial implementation
		// uses a combination of:
		// 1) setSystemUiVisibility()
		//		Intended for older versions of Android - will be ignored in Android L+
		// 2) Pure window flags
		//		Intended for older versions of Android - will be ignored Android L+
		// 2a) Controlling the system UI background color via window flags.
		// 3) Controlling the system UI background color via setStatusBarColor() and setNavigationBarColor()
		//		Android L+ - behaviour is ignored in earlier versions of Android.

		int flags = 0; // window flags (see below)
		// Example: status TranslucentOverContent, navigation Visible, default colours, not dimmed.
		// flags = 0x800 | 0x100 | 0x04000000 = 0x04000900, and visibility = 0x400 | 0x100 = 0x500.
		int systemUiVisibility = 0; // system UI visibility flags

		if (_dimmed)
		{
			systemUiVisibility |= VIEW_SYSTEM_UI_FLAG_LOW_PROFILE;
		}

		// A colour other than opaque black on either bar sets the top-bit flag so the window
		// paints the bar backgrounds.
		if (_navigationBarColor != DEFAULT_BACKGROUND_COLOR || _statusBarColor != DEFAULT_BACKGROUND_COLOR)
		{
			// Apparent background color means we will control it by clearing translucent flags.
			flags |= WINDOW_FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS;
		}

		switch (_statusBarState)
		{
			case States.Visible:
				_isStatusBarTranslucent = false;
				flags |= WINDOW_FLAG_FORCE_NOT_FULLSCREEN;
				break;

			case States.VisibleOverContent:
				_isStatusBarTranslucent = false;
				flags |= WINDOW_FLAG_FORCE_NOT_FULLSCREEN | WINDOW_FLAG_LAYOUT_IN_SCREEN;
				systemUiVisibility |= VIEW_SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN;
				break;

			case States.TranslucentOverContent:
				_isStatusBarTranslucent = true;
				flags |= WINDOW_FLAG_FORCE_NOT_FULLSCREEN | WINDOW_FLAG_LAYOUT_IN_SCREEN | WINDOW_FLAG_TRANSLUCENT_STATUS;
				systemUiVisibility |= VIEW_SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN;
				break;

			// _isStatusBarTranslucent is left as it was, so the translucent flag follows the
			// previous visible state.
			case States.Hidden:
				flags |= WINDOW_FLAG_FULLSCREEN | WINDOW_FLAG_LAYOUT_IN_SCREEN;
				if (_isStatusBarTranslucent)
				{
					flags |= WINDOW_FLAG_TRANSLUCENT_STATUS;
				}
				break;
		}

		switch (_navigationBarState)
		{
			case States.Visible:
				_isNavigationBarTranslucent = false;
				systemUiVisibility |= VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE;
				break;

			case States.VisibleOverContent:
				_isNavigationBarTranslucent = false;
				systemUiVisibility |= VIEW_SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION | VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE;
				break;

			case States.TranslucentOverContent:
				_isNavigationBarTranslucent = true;
				flags |= WINDOW_FLAG_TRANSLUCENT_NAVIGATION;
				systemUiVisibility |= VIEW_SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION | VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE;
				break;

			// 2 | 4 | 4096 = 4102: navigation hidden, fullscreen and sticky immersive together.
			case States.Hidden:
				systemUiVisibility |= VIEW_SYSTEM_UI_FLAG_HIDE_NAVIGATION | VIEW_SYSTEM_UI_FLAG_FULLSCREEN |
				                      VIEW_SYSTEM_UI_FLAG_IMMERSIVE_STICKY;
				if (_isNavigationBarTranslucent)
				{
					flags |= WINDOW_FLAG_TRANSLUCENT_NAVIGATION;
				}
				break;
		}

		// Unity's own fullscreen is cleared on every apply, before the new flags are queued.
		if (Screen.fullScreen)
		{
			Screen.fullScreen = false;
		}
		setFlags(flags);
		setSystemUiVisibility(systemUiVisibility);
	}

	/// <summary>
	/// Wraps the delegate in an AndroidJavaRunnable and posts it to the current activity's
	/// runOnUiThread. The Java handles are disposed right after posting, not after the runnable
	/// runs.
	/// </summary>
	private static void runOnAndroidUiThread(System.Action target)
	{
        using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activity.Call("runOnUiThread", new AndroidJavaRunnable(target));
            }
        }
	}

	/// <summary>
	/// Posts only when the mask changed since the last call.
	/// </summary>
	private static void setSystemUiVisibility(int value)
	{
		if (systemUiVisibilityValue != value)
		{
			systemUiVisibilityValue = value;
			runOnAndroidUiThread(setSystemUiVisibilityInThread);
		}
	}

	/// <summary>
	/// Reads systemUiVisibilityValue when the runnable runs. If several posts queue up, each
	/// applies the latest value.
	/// </summary>
	private static void setSystemUiVisibilityInThread()
	{
        using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject window = activity.Call<AndroidJavaObject>("getWindow"))
                {
                    using (AndroidJavaObject decorView = window.Call<AndroidJavaObject>("getDecorView"))
                    {
                        decorView.Call("setSystemUiVisibility", systemUiVisibilityValue);
                    }
                }
            }
        }
	}

	private static void setFlags(int value)
	{
		if (flagsValue != value)
		{
			flagsValue = value;
			runOnAndroidUiThread(setFlagsInThread);
		}
	}

	private static void setFlagsInThread()
	{
        using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject window = activity.Call<AndroidJavaObject>("getWindow"))
                {
                    // A mask of -1 makes flagsValue replace every window flag, so any flag not in
                    // this value is cleared.
                    window.Call("setFlags", flagsValue, -1);
                }
            }
        }
	}

	/// <summary>
	/// Colours have no cache and are posted on every call.
	/// </summary>
	private static void applyUIColorsAndroid()
	{
		runOnAndroidUiThread(applyUIColorsAndroidInThread);
	}

	private static void applyUIColorsAndroidInThread()
	{
        using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject window = activity.Call<AndroidJavaObject>("getWindow"))
                {
                    // The uint to int cast keeps all 32 ARGB bits. For example, 0xFF000000 becomes
                    // -16777216.
                    window.Call("setStatusBarColor", (int)_statusBarColor);
                    window.Call("setNavigationBarColor", (int)_navigationBarColor);
                }
            }
        }
	}
}
