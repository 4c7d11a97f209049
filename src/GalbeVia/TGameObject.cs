/*
 * Abstract base for game objects: it stores the dictionary index, active flag, name, start and
 * current positions, type tag, GOAdapter link and string properties, and leaves Initial,
 * ResetObject and Action to subclasses.
 */
using System;
using System.Collections.Generic;

namespace GalbeVia
{
    public abstract class TGameObject
    {
        // Индекс обьекта (для словаря).
        public int IndexObject;
        // Активация объекта.
        public bool active;
        // Имя объекта.
        public string Name;
        
        public Position StartPosition;
        public Position CurPosition;
        public TypeGameObject Type;

        public GOAdapter GA;

        // Стартовые параметры игрового объекта.
        public Dictionary<string, string> StartProperties;
        /// <summary>
        /// Working copy that the subclasses here rebuild from StartProperties on reset, so runtime
        /// edits do not change the start values.
        /// </summary>
        public Dictionary<string, string> Properties;

        public abstract void Initial(ref Dictionary<string, string> PropertiesString);   
        public abstract void ResetObject();
        public abstract void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, Actions ActionObject = Actions.actNone); 
        public void SetActive()
        {
            active = true;
        }

        public void DeActive()
        {
            active = false;
        }
    }
}
