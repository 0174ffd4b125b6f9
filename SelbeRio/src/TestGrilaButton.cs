/*
 * Menu button that opens the quiz scene. Without the full version it is dimmed and gets no click
 * handler; with it, a mouse down loads "test_grila" unless a load is already in progress.
 */
using UnityEngine;

using SelbeRio.Interface;
using EduUtils.Events;
using SelbeRio.Data;
using SelbeRio.Interface.Navigation;

public class TestGrilaButton : InterfaceButton {

	void Start(){
		if (!((SaveDataManager)SettingsFactory.Settings).OwnsFullVersion) {
			gameObject.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 0.5f);
		}else{
			gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent+=doTestClick;
		}
	}

	void doTestClick(GameObject target, MouseEventType type){
		if (type == MouseEventType.MouseDown && !Navigator.getInstance().isLoading) {
			Navigator.getInstance ().LoadLevel ("test_grila");
		}
	}
		
}
