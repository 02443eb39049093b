/*
 * Looks up which animal a pair of types breeds, from a serialized table. combineArray is the table
 * in use, set to combinations in Awake, and instance is the last component to wake.
 */
using UnityEngine;

[System.Serializable]
public class AnimalCombination {
	public string name;
	public AnimalTypes resultType;
	public AnimalTypes type1;
	public AnimalTypes type2;
}

public class MatchingScheme : MonoBehaviour {

	public static MatchingScheme instance;

	public AnimalCombination[] combinations;
	public AnimalCombination[] IAPcombinations;
	public AnimalCombination[] combineArray;

	void Awake() {
		instance = this;
		combineArray = combinations;
	}

	/// <summary>
	/// Reverse lookup by the result's enum name. It uses the first entry that matches, and both
	/// slots stay null when none does.
	/// </summary>
	public string[] ExtractAnimalsFromResult(string result) {
		string[] animals = new string[2];
		for (int i = 0, count = combineArray.Length; i < count; i++) {
			if (combineArray[i].resultType.ToString() == result) {
				animals[0] = combineArray[i].type1.ToString();
				animals[1] = combineArray[i].type2.ToString();
				break;
			}
		}
		return animals;
	}

	/// <summary>
	/// Order-independent: (A, B) and (B, A) both match an entry listing A and B. The first matching
	/// entry wins, and None is returned when there is no match.
	/// </summary>
	public AnimalTypes TryMatch(AnimalTypes type1, AnimalTypes type2) {
		AnimalTypes result = AnimalTypes.None;
		for (int i = 0, count = combineArray.Length; i < count; i++) {
			bool first = false;
			bool second = false;
			if (combineArray[i].type1 == type1 && combineArray[i].type2 == type2)
				first = true;
			if (combineArray[i].type1 == type2 && combineArray[i].type2 == type1)
				second = true;
			if (first || second) {
				result = combineArray[i].resultType;
				break;
			}
		}
		return result;
	}

}
