/*
 * Copies the body type of a clicked BodyTypeItem onto the shown CharacterViewer.
 */
using UnityEngine;

namespace CharacterCreator2D.UI {
	public class BodyTypeGroup : MonoBehaviour {

		public CharacterViewer character;

		public void SelectItem( BodyTypeItem item ) {
			character.bodyType = item.bodyType;
		}
	}
}
