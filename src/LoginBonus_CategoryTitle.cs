/*
 * Sets the text of a category heading shown above each group in the sponsor reward list.
 */
using UnityEngine;

public class LoginBonus_CategoryTitle : MonoBehaviour
{
	public KTUIDrawFont		title	= null;

	public void Set( string text ) {
		title.Text	= text;
	}
}
