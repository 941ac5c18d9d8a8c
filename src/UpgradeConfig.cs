/*
 * Singleton registry of ConditionUpgrade entries, assigned as instance in Awake. FindUpgrade
 * returns the first entry whose currentType matches, or null. FindListCondition collects the
 * conditions of every matching entry as ints. FindSpriteOfCondition indexes conditionSprite by the
 * enum value.
 */
using System.Collections.Generic;
using UnityEngine;

    public class UpgradeConfig : MonoBehaviour
    {
        public static UpgradeConfig instance;
        public List<ConditionUpgrade> conditionUpgrades;
        public List<Sprite> conditionSprite;

        private void Awake()
        {
            instance = this;
        }

        public ConditionUpgrade FindUpgrade(TypeConditionIndex typeConditionIndex)
        {
            for (int i = 0; i < conditionUpgrades.Count; i++)
            {
                if (conditionUpgrades[i].currentType == typeConditionIndex)
                {
                    return conditionUpgrades[i];
                }
            }

            return null;
        }

        public Sprite FindSpriteOfCondition(TypeConditionIndex typeConditionIndex)
        {
            // The enum value is one-based here: value 1 reads conditionSprite[0], and value 0
            // gives index -1, which throws.
            return conditionSprite[(int) typeConditionIndex - 1];
        }

        public List<int> FindListCondition(TypeConditionIndex typeConditionIndex)
        {
            List<int> arrayOut = new List<int>();
            arrayOut.Clear();
            // Every match adds its conditions, so duplicate types merge into one list; no match
            // returns an empty list.
            for (int i = 0; i < conditionUpgrades.Count; i++)
            {
                if (conditionUpgrades[i].currentType == typeConditionIndex)
                {
                    for (int j = 0; j < conditionUpgrades[i].conditions.Count; j++)
                    {
                        arrayOut.Add((int)conditionUpgrades[i].conditions[j]);
                    }
                }
            }

            return arrayOut;
        }
    }
