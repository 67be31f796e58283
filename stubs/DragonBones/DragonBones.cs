// Stands in for the DragonBones Unity runtime: UnityFactory builds armature objects from the data the start
// program registered (host API: UnityFactory.factory.RegisterArmature), and an armature's animation.Play
// answers a state whose totalTime is the animation's length times the play count. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    // Stands in for Unity's CombineInstance (mesh combining), named by src/DragonBones/DragonBonesTypes.cs.
    public struct CombineInstance
    {
    }
}

namespace DragonBones
{
    public class UnityFactory
    {
        public static readonly UnityFactory factory = new UnityFactory();

        // Armature name -> its animations (name, length in seconds); the first is the default one.
        readonly Dictionary<string, List<(string name, float length)>> armatures = new Dictionary<string, List<(string, float)>>();
        readonly HashSet<string> atlases = new HashSet<string>();

        // Host API: registers an armature's data (and its texture atlas) under a name.
        public void RegisterArmature(string name, Dictionary<string, float> animations)
        {
            var list = new List<(string, float)>();
            foreach (var kv in animations)
            {
                list.Add((kv.Key, kv.Value));
            }
            armatures[name] = list;
            atlases.Add(name);
        }

        internal List<(string name, float length)> Find(string name) =>
            name != null && armatures.TryGetValue(name, out var list) ? list : null;

        // A new object named after the armature, or null if no data has that name.
        public UnityArmatureComponent BuildArmatureComponent(string armatureName)
        {
            var data = Find(armatureName);
            if (data == null)
            {
                return null;
            }
            var c = new GameObject(armatureName).AddComponent<UnityArmatureComponent>();
            c.armatureName = armatureName;
            c.animationName = data.Count > 0 ? data[0].name : "";
            c.data = data;
            return c;
        }

        public void RemoveDragonBonesData(string name, bool disposeData = true) => armatures.Remove(name);

        public void RemoveTextureAtlasData(string name, bool disposeData = true) => atlases.Remove(name);
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        public string armatureName;
        public string animationName;
        public int sortingOrder;

        // Data taken when built; a component set up in a scene looks its armature up when it plays.
        internal List<(string name, float length)> data;
        Animation anim;

        public Animation animation => anim ?? (anim = new Animation(this));

        internal List<(string name, float length)> Data => data ?? UnityFactory.factory.Find(armatureName);
    }

    public class Animation
    {
        readonly UnityArmatureComponent owner;

        internal Animation(UnityArmatureComponent owner) => this.owner = owner;

        // An empty name plays the default animation; playTimes <= 0 (loop or data default) counts one length.
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            var list = owner.Data;
            if (list == null || list.Count == 0)
            {
                return null;
            }
            string name = string.IsNullOrEmpty(animationName) ? list[0].name : animationName;
            int i = list.FindIndex(a => a.name == name);
            if (i < 0)
            {
                return null;
            }
            return new AnimationState(list[i].length * (playTimes <= 0 ? 1 : playTimes));
        }
    }

    public class AnimationState
    {
        public readonly float totalTime;

        internal AnimationState(float totalTime) => this.totalTime = totalTime;
    }

    public class UnitySlot
    {
    }

    public class WorldClock
    {
    }
}
