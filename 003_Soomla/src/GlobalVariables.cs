/*
 * Holds an animal counter as a static property shared by all code, starting at zero.
 */
using UnityEngine;

public class GlobalVariables
{
    private void Awake()
    {
        animalCount = 0;
    }

    public static int animalCount { get; set; } = 0;
}
