// What the prefab registrations share: the parts of a prefab that the code shows only when needed start hidden.
using UnityEngine;

namespace GameStart
{
    public static class Prefab
    {
        public static void Hide(GameObject go, params string[] paths)
        {
            foreach (string p in paths) go.transform.Find(p).gameObject.SetActive(false);
        }
    }
}
