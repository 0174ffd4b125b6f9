using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CharacterCreator2D.UI {
	public class BodyTypeItem : MonoBehaviour, IPointerClickHandler {

		public BodyType bodyType;

		private BodyTypeGroup _group;

		private void Awake() {
			// Finds the BodyTypeGroup on this object or its nearest ancestor once, so later clicks
			// can report to it.
			_group = transform.GetComponentInParent<BodyTypeGroup>();
		}

		public void Initialize( BodyType bodyType ) {
			this.bodyType = bodyType;
			transform.name = bodyType.ToString();
			// Expects a direct child named "Text" that has a UI Text component.
			transform.Find( "Text" ).GetComponent<Text>().text = bodyType.ToString();
		}

		public void OnPointerClick( PointerEventData eventData ) {
			// Hands this item to the parent group, which handles the selection.
			_group.SelectItem( this );
		}
	}
}
