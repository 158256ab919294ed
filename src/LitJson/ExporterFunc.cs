/*
 * Untyped callback that writes any object through a JsonWriter.
 */
namespace LitJson {

	#region Base type
	internal delegate void ExporterFunc (object obj, JsonWriter writer);
	#endregion
}
