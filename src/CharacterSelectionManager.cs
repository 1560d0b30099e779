using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The characters chosen for the game.
/// </summary>
[Serializable]
public class CharacterSelectionManager
{
    public List<GameObject> characters = new List<GameObject>();

    /// <summary>
    /// Chosen characters still in play: not destroyed and active.
    /// </summary>
    public int AliveCharacterNumber
    {
        get
        {
            int count = 0;
            foreach (GameObject character in characters)
            {
                if (character != null && character.activeInHierarchy)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public void Clear()
    {
        characters.Clear();
    }
}
