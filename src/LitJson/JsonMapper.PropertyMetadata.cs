/*
 * Internal struct pairing a member's MemberInfo and Type with a flag telling whether it is a
 * field.
 */
using System;
using System.Reflection;

namespace LitJson {
	internal struct PropertyMetadata {
		public MemberInfo Info;
		public bool       IsField;
		public Type       Type;
	}
}
