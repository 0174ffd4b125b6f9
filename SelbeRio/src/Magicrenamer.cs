/*
 * On Start, copies each file in Folder whose name contains digits. The copy's first run of digits
 * is raised by 3 and its name gets a "NEW_" prefix; originals stay in place. For example,
 * "frame07.png" becomes "NEW_frame10.png", losing the leading zero.
 */
using UnityEngine;
using System.IO;

using System.Text.RegularExpressions;

public class Magicrenamer : MonoBehaviour 
{

	public string Folder;

	// Use this for initialization
	void Start () 
	{
		DirectoryInfo d = new DirectoryInfo(Folder);

		foreach(var file in d.GetFiles())
		{
			string originalName = Path.GetFileNameWithoutExtension(file.Name);
			string Extension = file.Extension;

			Match m = Regex.Match(originalName, @"\d+");

			if (!m.Success)
			{
				Debug.Log("No numbers found in: " + file.Name);
				continue;
			}

			int theNumber = 0;
			// A digit run too large for int fails TryParse, and that file is skipped without a
			// log.
			if (int.TryParse(m.Value, out theNumber))
			{
				int newIndex = theNumber + 3;

				string newFile = originalName.Remove(m.Index, m.Length).Insert(m.Index, newIndex.ToString());
				newFile = "NEW_" + newFile;


				string fullNewName = Path.Combine(file.DirectoryName, newFile + Extension);

				Debug.Log("Old file name was: " + file.FullName);
				Debug.Log("New file name is: " + fullNewName);

				try
				{
					// File.Copy does not overwrite, so an existing target throws; the error is
					// logged and the loop carries on.
					File.Copy(file.FullName, fullNewName);
				}
				catch (System.Exception o)
				{
					Debug.LogError("Failed to copy: " + file.Name + " - " + o.Message);
				}
			}
		}
	}
}
