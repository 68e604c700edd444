/*
 * Every frame, counts the loaded materials by name and logs one "name: count" line per name;
 * materials that share a name are added together. The whole scan and the string are rebuilt each
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialsCounter : MonoBehaviour
{
	// Update is called once per frame
	void Update()
	{
		Dictionary<string, int> materialsCount = new Dictionary<string, int>();
		Material[] allMaterials = FindObjectsOfType(typeof(Material)) as Material[];

		foreach (Material material in allMaterials)
		{
			if (materialsCount.ContainsKey(material.name))
				materialsCount[material.name]++;
			else
				materialsCount.Add(material.name, 1);
		}

		string materialCountString = string.Empty;

		foreach (KeyValuePair<string, int> kvp in materialsCount)
			materialCountString += kvp.Key + ": " + kvp.Value + "\n";

		Debugger.Log(materialCountString);
	}
}
