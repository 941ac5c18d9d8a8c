/*
 * Data component that pairs an upgrade type with the condition types UpgradeConfig reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionUpgrade : MonoBehaviour
{
    public string nameUpgrade;
    public TypeConditionIndex currentType;
    public List<TypeConditionIndex> conditions;
}
