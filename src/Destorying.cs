/*
 * Adding this component destroys its GameObject, children included, as soon as Start runs.
 */
using UnityEngine;

public class Destorying : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject);
    }
}
