/*
 * Declares property attributes for inspector fields. An abstract base holds string options
 * defaulting to empty, with includeNone true and fallbackToTextField false. SpineAtlasRegion
 * stores the atlas asset field name it is given, which is empty by default.
 */
using System;
using UnityEngine;

namespace Spine.Unity {
	[AttributeUsage(AttributeTargets.Field)]
	public abstract class SpineAttributeBase : PropertyAttribute {
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
		public bool includeNone = true;
		public bool fallbackToTextField = false;
	}

	public class SpineAtlasRegion : PropertyAttribute {
		public string atlasAssetField;

		public SpineAtlasRegion (string atlasAssetField = "") {
			this.atlasAssetField = atlasAssetField;
		}
	}
}
