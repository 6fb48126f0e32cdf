/*
 * Holds an inspector-filled list of poppler variants, each a size and type with its sprite, scale,
 * collider and animator, and looks them up by size, type or both. A singleton, found in the scene
 * or created on first access, gives global access to the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopplerManager : MonoBehaviour
{
    
    public enum PopplerSize
    {
        Mini,
        Regular,
        Mega
    }

    public enum PopplerType
    {
        Green,
        Yellow,
        Blue,
        Pink,
        Purple,
        Orange,
        Multi
    }

    [System.Serializable]
    public class PopplerData
    {
        public string Name;
        public PopplerSize Size;
        public PopplerType Type;
        public Vector3 Scale;
        public bool FixedAngle;
        public Sprite Sprite;
        public Vector2 CircleColliderCenter;
        public float CricleColliderRadius;
        public RuntimeAnimatorController Animation;
    }

    public List<PopplerData> ListOfPoppler;

    /// <summary>
    /// Cached by the Instance getter. If no PopplerManager exists in the scene, the getter adds one
    /// to a new GameObject, and that component has none of the inspector-set entries.
    /// </summary>
    static PopplerManager instance = null;
    public static PopplerManager Instance
    {
        get
        {
            // Unity's bool test on an Object also treats a destroyed instance as missing, so the
            // getter looks it up again.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(PopplerManager)) as PopplerManager;
                if (!instance)
                {
                    GameObject GO = new GameObject("PopplerManager");
                    instance = GO.AddComponent<PopplerManager>();
                }
            }

            return instance;
        }
    }

    public PopplerData GetPopplerInformation(PopplerSize Size, PopplerType type)
    {
        // Find returns the first match in list order, or null when no entry has both this size and
        // type.
        return ListOfPoppler.Find(item => item.Size == Size && item.Type == type);
    }

    public PopplerData GetRandomPoppler(PopplerSize Size)
    {
        List<PopplerData> ListOfFoundPoppler = ListOfPoppler.FindAll(item => item.Size == Size);

        // Random.Range with int bounds excludes the maximum, so each match is equally likely. With
        // no matches, Range(0, 0) returns 0 and indexing the empty list throws.
        return ListOfFoundPoppler[Random.Range(0, ListOfFoundPoppler.Count)];
    }

    public List<PopplerData> GetListOfPoppler(PopplerSize Size)
    {
        // Both overloads build a new list on each call, which is empty when nothing matches.
        return ListOfPoppler.FindAll(item => item.Size == Size);
    }

    public List<PopplerData> GetListOfPoppler(PopplerType type)
    {
        return ListOfPoppler.FindAll(item => item.Type == type);
    }


}
