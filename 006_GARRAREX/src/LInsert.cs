/*
 * Empty marker attribute that can be placed only on fields and holds no data.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, Inherited = false)]
public class LInsert : Attribute
{

}
