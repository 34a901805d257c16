/*
 * Inspector attribute with two flags, hideAlias and showMaster, that a property drawer can read.
 */
using System;
using UnityEngine;

	[Serializable]
	public partial class BrushFieldAttribute: PropertyAttribute
	{
		public bool hideAlias;
		public bool showMaster;
		/// <summary>
		/// Leaves both flags false.
		/// </summary>
		public BrushFieldAttribute(){}
		public BrushFieldAttribute(bool hideAlias, bool showMaster){this.hideAlias = hideAlias; this.showMaster = showMaster;}
	}
