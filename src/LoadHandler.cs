/*
 * Builds the load-game list. It reads the save.txt text from every subfolder of the given path and
 * orders the folders by the date parsed from that text. It then instantiates one LoadContainerUI
 * row per folder under the content panel, passing the selection callback on to each row. A folder
 * without a save.txt still gets a row, with empty text.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LoadHandler
{
	public static void GenerateLoads(Transform contentPanel, GameObject loadContainer, string path, Action<string> setSelected)
	{
		List<string[]> saveLocations = new List<string[]>();
		var dirInfo = Directory.GetDirectories(path);
		for (int dir = 0; dir < dirInfo.Length; dir++)
		{
			string readText = string.Empty;

			try
			{
				// Only a missing save.txt is caught and logged; any other I/O error leaves this
				// method.
				readText = File.ReadAllText(dirInfo[dir]+"/save.txt");
			}
			catch(FileNotFoundException fileE)
			{
				Debug.Log(fileE);
			}

			// Each entry pairs the folder path at index 0 with the file text at index 1; the sort
			// and SetText read them by these indices.
			saveLocations.Add(new string[] {dirInfo[dir], readText});
		}

		#region Ordering lines

		try
		{
			// ToList forces the whole sort inside the try, so if parsing throws for any entry, the
			// sort is dropped and the directory order is kept.
			saveLocations = saveLocations.OrderBy(d => Utils.GetDateTimeFromString(d[1])).ToList();
		}
		catch (Exception)
		{
			//do nothing
		}

		#endregion

		for (int i = 0; i < saveLocations.Count; i++) 
		{
			GameObject loadInstance = GameObject.Instantiate(loadContainer, contentPanel);
			loadInstance.GetComponent<LoadContainerUI>().SetText(saveLocations[i][0], saveLocations[i][1], setSelected);
		}
	}
}
