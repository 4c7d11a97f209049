/*
 * Sensor that copies the player's Direction property into its result under the key "Direction",
 * refreshing it on each Update.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalbeVia
{
    public class SCompas : Sensor
    {
        private Dictionary<string, string> Result;

        public SCompas()
        {
            Result = new Dictionary<string, string>();
        }

        /// <summary>
        /// After this call Result holds exactly one entry, the raw property string.
        /// </summary>
        public void Update(ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, string NamePlayer = "")
        {
            TGameObject Player = ArrayObject[NamePlayer];
            TPlayer CurPlayer = Player as TPlayer;

            Dictionary<string, string> Atributes = CurPlayer.Properties;

            Result.Clear();

            Result.Add("Direction", Atributes["Direction"]);
        }

        public Dictionary<string, string> ShowResult()
        {
            return Result;
        }
    }
}
