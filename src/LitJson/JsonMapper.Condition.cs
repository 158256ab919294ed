/*
 * Internal enumeration of five states: in array, in object, not a property, property, value.
 */
namespace LitJson {
	#region Private types
	internal enum Condition {
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
	#endregion
}
