/*
 * Sensor that reports one named property of the player as a single-entry dictionary, keyed by the
 * lowercased property name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalbeVia
{
    public class SAtribute : Sensor
    {
        private Dictionary<string, string> Result;
        //Соответствует имени атрибута
        private string nameAtribute;

        public SAtribute(string nameAtribute)
        {
            this.nameAtribute = nameAtribute;
            Result = new Dictionary<string, string>();
        }

        /// <summary>
        /// Clears and refills Result on each call; throws if the player lacks the attribute.
        /// </summary>
        public void Update(ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, string NamePlayer = "")
        {
            TGameObject Player = ArrayObject[NamePlayer];
            TPlayer CurPlayer = Player as TPlayer;

            Dictionary<string, string> Atributes = CurPlayer.Properties;

            Result.Clear();
            Result.Add(nameAtribute.ToLower(), Atributes[nameAtribute]);
        }

        /// <summary>
        /// Returns the same dictionary instance that the next Update overwrites.
        /// </summary>
        public Dictionary<string, string> ShowResult()
        {
            return Result;
        }
    }

}
