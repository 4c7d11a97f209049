using UnityEngine;

public class LoopInfo : MonoBehaviour {
	public enum type 
	{
		typeFor,
		typeWhile,
		typeDoWhile,
		typeIf,
		typeElse,
		typeFunc,
	}

	//определяем тип работы
	public type curType;

	//определяем количество команд в теле
	public int length;

	//кол-во повторений (для for)
	public int retryCount;
    //условие
	public string Condition;

	//количество команд в условии else (если else нет, то 0)
	public int elseLength;
	
	//индекс выполняемой функции (-1, если нет)
	public int funcStartIndex;

	//Место закрытия цикла
	public Transform closingStick;

	//else registration 
	public bool includeElse; 
	public int funcID; 

	public int GetClosingStickIndex() { 
		return closingStick.parent.transform.GetSiblingIndex(); 
		} 
}
