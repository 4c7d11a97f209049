/*
 * Keeps a queue of numbers for each player key. Pop toggles a player's active flag in the caller's
 * dictionary when that player's queue head equals the current number. Empty reports when all
 * queues are drained.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalbeVia
{
    public class DocStaion
    {
        public Dictionary<string, List<int>> DictionaryPlayers;
        public DocStaion()
        {
            DictionaryPlayers = new Dictionary<string, List<int>>();
        }
        public void AddPlayer(string IndPlayer, int[] masCol)
        {
            DictionaryPlayers.Add(IndPlayer, new List<int>(masCol));
        }
        /// <summary>
        /// Only the head is compared, so numbers must be queued in call order. With {2, 5}, Pop(2)
        /// toggles and leaves {5}, Pop(3) does nothing, and Pop(5) toggles back. ArrayObject must
        /// hold every player key.
        /// </summary>
        public void Pop(int CurrentQuant, ref Dictionary<string, TGameObject> ArrayObject)
        {
            foreach (var i in DictionaryPlayers)
            {
                if (i.Value.Count != 0 && i.Value[0] == CurrentQuant)
                {

                    ArrayObject[i.Key].active = !ArrayObject[i.Key].active;
                    i.Value.Remove(i.Value[0]);
                }
            }

        }
        public bool Empty()
        {
            bool EmptyMass = true;
            foreach (var i in DictionaryPlayers)
            {
                if (i.Value.Count != 0)
                {
                    EmptyMass = false;
                }
            }

            return EmptyMass;
        }
        public void Push(int IndPlayer)
        {

        }
    }


}
