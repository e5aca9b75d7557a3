/*
 * Returns a new list with the input's items in random order, built by repeatedly moving a randomly
 * chosen remaining item to the output. The input list is left unchanged, and an empty list gives
 * an empty result.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MimeBex
{
    public static class Shuffler
    {
        public static List<T> ShuffleList<T>(List<T> list)
        {

            List<T> remainingList = new List<T>(list);
            List<T> finalList = new List<T>();

            while (remainingList.Count > 0)
            {
                int randomIndex = UnityEngine.Random.Range(0, remainingList.Count); //Choose a random object in the list
                finalList.Add(remainingList[randomIndex]); //add it to the new, random list
                remainingList.RemoveAt(randomIndex); //remove to avoid duplicates
            }
            return finalList;

        }
    }
}
