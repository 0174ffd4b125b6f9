/*
 * Sets up a menu button that opens the separate 4Terra program, usable only when the save data
 * reports the full version. Start dims the sprite to half alpha for other players, and registers
 * the click handler only for owners. Start also writes a "4Terra"/"DRM" JSON save holding the
 * ownership flag and a random nonce, and flushes it at once. The click starts the executable and
 * quits this application. A URL fetch with a 4-second timeout sets checkDone, which Update reads
 * every frame to make the sprite fully opaque.
 */
using UnityEngine;
using System.IO;
using SelbeRio.Data;
using EduUtils.Events;
using UnityEngine.UI;
using SelbeRio.Visual.UI;
using SelbeRio.Interface.Navigation;
using System.Net;
using System.Net.Http;

public class ForTerraGameButton : MonoBehaviour {

	public string ForTerraCheckURL = "http://updates.example/VERSIONS/4terra";

	public FallbackMessageBox msgBox;
	public SpriteRenderer sRenderer;

	bool checkDone;

	// Use this for initialization
	void Start () {

		SaveDataManager save = (SaveDataManager)SettingsFactory.Settings;

		// Perform the check every time this button is instantiated
		if (save.OwnsFullVersion) {
			sRenderer.color = new Color (1f, 1f, 1f, 1f);
			// Without this handler a dimmed button stays visible but ignores clicks.
			gameObject.GetOrAddComponent <MouseEventSystem> ().MouseEvent += doClick;
		} else {
			sRenderer.color = new Color (1f, 1f, 1f, 0.5f);
		}

        JSONSaveFile file = new JSONSaveFile("4Terra", "DRM", true);
        file["parent_activated"].AsBool = save.OwnsFullVersion;
        // Unity's integer Random.Range excludes the max, so the nonce is 1 to 999999.
        file["NONCE"].AsInt = Random.Range(1, 1000000);
        file.flush();
        Debug.Log("Saved ForTerraSave: " + file["parent_activated"].AsBool.ToString() + " " + file["NONCE"].AsInt.ToString());

    }
		


	void doClick(GameObject target, MouseEventType type){
		if (type == MouseEventType.MouseDown && !Navigator.getInstance ().isLoading) {

            // DirectoryInfo resolves dataPath + "/../" to the folder that contains the data
            // folder, and 4Terra\4Terra.exe is appended to it.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(new System.IO.DirectoryInfo(Application.dataPath + "/../").FullName + "\\4Terra\\4Terra.exe"));

            Application.Quit();
        }
	}

	void do4TerraCheck(){
		try{
			// The response text is discarded and exceptions are swallowed, so checkDone is set
			// whether or not the fetch succeeds.
			GetHtmlFromUrl(ForTerraCheckURL).Trim();
		}catch(System.Exception){
		}
		checkDone = true;
	}

	public void Update(){
		
		if (checkDone) {
			sRenderer.color = Color.white;
		}

	}

	void MsgBox_ElementClosed (InterfaceCanvasElement arg0)
	{
		MouseEventProccessor.Instance.captureEvents = true;
	}

	string GetHtmlFromUrl(string resource)
	{
		string html = string.Empty;
		var request = (HttpWebRequest)WebRequest.Create(resource);
		request.Timeout = 4000;

		try{
			using (HttpWebResponse oHttpWebResponse = (HttpWebResponse)request.GetResponse ()) {
				//if the responseTime is ok..
				if ((int)oHttpWebResponse.StatusCode < 299 && oHttpWebResponse.StatusCode >= System.Net.HttpStatusCode.OK) {
					
						//Getting the HTML 
						using (StreamReader oSR = new StreamReader (oHttpWebResponse.GetResponseStream ())) {
							html = oSR.ReadToEnd ();
						}

				}

			}
		}catch{
			// Any failure in the request or the read yields an empty string instead of throwing.
			return "";
		}
		return html;
	}
}
