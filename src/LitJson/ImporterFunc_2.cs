/*
 * Typed callback that converts a TJson input into a TValue.
 */
namespace LitJson {

	#region Inner type
	public delegate TValue ImporterFunc<TJson,TValue> (TJson input);
	#endregion
}
