/*
 * Typed callback that writes a value of T through a JsonWriter.
 */
namespace LitJson {

	#region Inner type
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
	#endregion
}
