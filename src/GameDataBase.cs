/// <summary>
/// Games data base.
/// </summary>
using UnityEngine;

/// <summary>
/// Const data 
/// </summary>
public abstract class GameDataBase
{

}
