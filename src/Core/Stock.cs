/*
 * On construction, loads a prefab from Resources at the given path and keeps its Transform
 * alongside the path.
 */
using UnityEngine;

namespace Obdevia.Games.My90s.Core
{
    public class Stock
    {
        public Transform Entity { get; private set; }

        public string Address { get; private set; }

        public Stock(string address)
        {
            this.Address = address;

            Entity = (Resources.Load(address) as GameObject).transform;
        }
    }
}
