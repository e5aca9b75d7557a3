/*
 * Lets only the first component with a given UniqueID survive. Later copies remove themselves in
 * Awake. The ID is released when the registered instance is destroyed, so a replacement can
 * register afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// For keeping Monobehaviours like singleton's, event managers and some utility managers enforced/only one instance
/// </summary>
public class UniqueMonobehaviour : MonoBehaviour 
{
	[SerializeField] 
	private string UniqueID;
	private bool AddedToStaticList = false;

	//An epic list holding all our Monobehaviours that need to be unique :-)
	private static List <string> ExistingIDs = new List<string>();

	/// <summary>
	/// Manages a list of object IDs we don't wish to have more than one of.
	/// The goal is to put this on singleton objects to make sure they are unique in the scene.
	/// The list will be updated accordingly and copies will auto destruct
	/// </summary>

	void Awake()
	{
		//we were in the list already
		if(ExistingIDs.Contains(UniqueID))
		{
			// Destroy(this) removes only this component, not its GameObject. AddedToStaticList
			// stays false, so OnDestroy will not release the ID that the first instance still
			// owns.
			Destroy(this);
			return;
		}
		//Add ourselves
		ExistingIDs.Add(UniqueID);
		AddedToStaticList = true;
	}

	void OnDestroy()
	{
		if(AddedToStaticList)
		{
			ExistingIDs.Remove(UniqueID);
		}
	}
}
