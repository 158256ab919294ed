
/// <summary>
/// Empty scene entry class that inherits all behaviour from SceneMainBase.
/// </summary>
public class SearchEventMain : SceneMainBase 
{

}
