/*
 * Serializable data for one character: name, sprite and description.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game2
{
    [Serializable]
    public class CharacterInfo
    {
        public string name;
        public Sprite sprite;
        public string desc;
    }
}
