/*
 * Holds a list of sub-unit transforms and has no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class D_SubUnit
{
    public List<Transform> subUnitList = new List<Transform>();
}
