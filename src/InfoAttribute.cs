/*
 * Defines an empty PropertyAttribute, so it acts only as a marker on fields.
 */
using UnityEngine;

public class InfoAttribute : PropertyAttribute
{
}
