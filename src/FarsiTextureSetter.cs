/*
 * Keeps a Resources folder path for the inspector; Awake leaves it unused.
 */
using UnityEngine;


public class FarsiTextureSetter : MonoBehaviour
{

    public string pathInResourcesFolder;

    void Awake()
    {
    }

}
