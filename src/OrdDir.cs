/*
 * Fixed one-letter codes for the left and right directions, kept as string constants.
 */
using UnityEngine;

public class OrdDir
{
    public const string left = "A";
    public const string right = "C";
}
