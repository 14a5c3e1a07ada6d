// The two DOTween demo scenes the project ships besides the game: Basics and Sequences.
using UnityEngine;

namespace Example
{
    public static class DemoScenes
    {
        static Transform Cube(string name, Vector3 position)
        {
            var cube = new GameObject(name);
            cube.transform.position = position;
            return cube.transform;
        }

        /// <summary>CubeA and CubeB, moved by the Basics script.</summary>
        public static void BuildBasics()
        {
            GameScene.NewScene();
            Transform a = Cube("CubeA", new Vector3(-3, 0, 0));
            Transform b = Cube("CubeB", new Vector3(3, -1, 0));
            var basics = new GameObject("Basics").AddComponent<Basics>();
            basics.cubeA = a;
            basics.cubeB = b;
        }

        /// <summary>A Cube, animated by the Sequences script.</summary>
        public static void BuildSequences()
        {
            GameScene.NewScene();
            Transform cube = Cube("Cube", Vector3.zero);
            cube.gameObject.AddComponent<Sequences>().target = cube;
        }
    }
}
