/*
 * Untyped callback that converts one input object into another object.
 */
namespace LitJson {

	#region Base type
	internal delegate object ImporterFunc (object input);
	#endregion
}
