/*
 * Carries no data, so it acts only as a marker on fields.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
	public EnumFlagsAttribute() { }
}
