using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cell command event trigger. Means every memory cell and code made by cell command event trigger.
/// </summary>
public class CellCommandEventTrigger : MonoBehaviour 
{    
	// Selected method.
	public void OnSelected()
	{
        if (GetComponent<LoopInfo>()== false)
        {
            GameObject.Find("TGame").GetComponent<Interface>().ChooseCurCommandInMemoryGrid(transform.FindChild("main").GetComponent<Image>());
        }               
    }

    public void ChangeLoopSize()
	{
        if(GetComponent<LoopInfo>() == true)
        {            
            GameObject.Find("TGame").GetComponent<Interface>().ChangeLoopSize(GetComponent<LoopInfo>());
        }
    }

    /// <summary>
    /// Параметр, тру - если цикл не первый.
    /// </summary>
    public bool inOper;

    /// <summary>
    /// Ссылка на оператор цикла, если не равен - нулл.
    /// </summary>
    public LoopInfo operLink;

    /// <summary>
    /// Айдишник команды.
    /// </summary>
    public int funcID;
}
