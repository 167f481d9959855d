/*
 * Empty class with only a parameterless constructor and no fields.
 */
using UnityEngine;

public class DataClass
{
    public DataClass()
    {
    }

}
