/*
 * Handles one cell of a program grid whose parent object carries a MemoryController, and turns
 * clicks and hovers on the cell into edits of that program. ListAccessories works as a stack of
 * design indexes, starting from the base entry 0, and the innermost index is the last entry. Most
 * handlers find the enclosing design by looking up that last index in the parent's
 * ListDictionaryDesigns, then call the controller. OnClick deletes in Execution mode and otherwise
 * calls AddCell; on icon cells it also calls Increase or Reduse depending on the mouse button.
 * Initial must run before any handler, because OnExit, OnEnter and AddCell use the reference it
 * caches.
 */
using UnityEngine;
using System.Collections.Generic;

public class CellController : MonoBehaviour {
    /// <summary>
    /// Cached only in Initial; Start leaves it unset, so it stays null until Initial runs.
    /// </summary>
    private Interface interfaceController;
	public CellType CurrentCellType;
	public List<Accessories> ListAccessories;
	public string ParamsCommand;
	public bool Is_IfElse;
	
	public void Start()
	{

	}

	/// <summary>
	/// инициализация контроллера
	/// </summary>
	public void Initial() {
        // Throws if no object named TGame exists or it has no Interface component.
        interfaceController = GameObject.Find("TGame").GetComponent<Interface>();
		CurrentCellType = CellType.free;
		ListAccessories = new List<Accessories> ();
		// The base entry 0 means the list is never empty after Initial, so GetIndexLastAccessories
		// works right away.
		ListAccessories.Add (new Accessories (0, false));
		ParamsCommand = string.Empty;
    }

	/// <summary>
	///  Попрыгунчик.
	/// </summary>
	/// <returns>The range.list index</returns>
	/// <param name="NestingLevel">Nesting level.</param>
	public List<int> PopRange(int NestingLevel = 1) {
        // The level is one-based, so the cut starts at NestingLevel-1: for indexes [0,3,5] and
        // level 2, [3,5] is returned and [0] is kept. The default of 1 empties the whole stack,
        // after which GetIndexLastAccessories throws. Level 0 gives a start of -1, which GetRange
        // rejects.
        NestingLevel -= 1;
        List<Accessories> NewAccessories = ListAccessories.GetRange(NestingLevel, ListAccessories.Count - NestingLevel);
        List<int> ListIndex = new List<int>();
        foreach (Accessories item in NewAccessories)
        {
            ListIndex.Add(item.Index);
        }
        // Removes exactly the entries whose indexes were just copied out, so the result and the
        // removal always match.
        ListAccessories.RemoveRange(NestingLevel, ListAccessories.Count - NestingLevel);
        return ListIndex;
    }

	/// <summary>
	/// Suppress the changing original object.
	/// </summary>
	/// <returns>The range.</returns>
	/// <param name="NestingLevel">Nesting level.</param>
	public List<Accessories> PeekRange(int NestingLevel) {
		// Unlike PeekRangeIndexs, this takes the prefix, the first NestingLevel entries. The list
		// is new, but the Accessories objects are shared because Accessories is a class, so
		// changing one also changes the cell's own entry.
		return new List<Accessories>(ListAccessories.GetRange(0, NestingLevel));
	}

	/// <summary>
	/// Suppress the changing original object.
	/// </summary>
	/// <returns>The range.</returns>
	/// <param name="NestingLevel">Nesting level.</param>
	public List<int> PeekRangeIndexs(int NestingLevel) {
		List<int> ListIndex = new List<int>();
		// Reads the same tail that PopRange would return but leaves the list unchanged: [0,3,5] at
		// level 2 gives [3,5]. Level 0 starts at -1 and throws.
		for (int i = NestingLevel - 1; i < ListAccessories.Count; i++) {
			ListIndex.Add(ListAccessories[i].Index);
		}
		return ListIndex;

	}

	public void PushRange(List<Accessories> targetArray) {
        // Replaces the whole stack instead of appending to it.
        ListAccessories.Clear();
        ListAccessories.AddRange(targetArray);
    }

    /// <summary>
    /// Pushes a new innermost nesting level, which becomes the value of GetIndexLastAccessories.
    /// </summary>
    public void Push(int Index, bool IsEnd = false) {
        ListAccessories.Add(new Accessories(Index, IsEnd));
    }

    public bool IsIndexOf(int targetIndex)
    {
        bool status = false;
        // Linear scan that stops at the first match; an empty list returns false.
        foreach (var item in ListAccessories)
        {
            if (item.Index==targetIndex)
            {
                status = true;
                break;
            }
        }
        return status;
    }

	//Получение текущего номера команды, не путать с индексами внугри жипа
    public int GetIndexObject
    {
        get
        {
            // Position among the parent's children, which is the number the controller methods
            // take as TargetIndex.
            return gameObject.transform.GetSiblingIndex();
        }
    }

    /// <summary>
    /// Gets the index last accessories.
    /// </summary>
    /// <value>The index last accessories.</value>
    public int GetIndexLastAccessories
    {
        get
        {
            // Top of the stack; throws ArgumentOutOfRangeException when the list is empty.
            return ListAccessories[ListAccessories.Count - 1].Index;
        }
    }

    /// <summary>
    /// Sets the accessories index.
    /// </summary>
    /// <param name="NewResult">New result.</param>
    public void SetAccessoriesIndex(Accessories NewResult)
    {
        // Replaces only the first entry whose Index matches; if none matches, nothing changes.
        for (int i = 0; i < ListAccessories.Count; i++)
        {
            if (ListAccessories[i].Index == NewResult.Index)
            {
                ListAccessories[i] = NewResult;
                break;
            }
        }
    }

    public void OnExit() {    
        // Mode is read from a fresh lookup, but hiding goes through the cached reference, so
        // Initial must have run.
        if (CurrentCellType==CellType.icon && GameObject.Find("TGame").GetComponent<Interface>().CurMemoryMode != (int)Interface.ModeOfWork.Execution)
        {
            interfaceController.HiddenLoopInfo();
        }
    }

    public void OnEnter() {    
        // Only icon cells show design information on hover.
        if (CurrentCellType != CellType.icon) return;
 
        int TargetIndex = transform.GetSiblingIndex(); 
        MemoryController Controller = transform.parent.GetComponent<MemoryController>(); 
        Interface interf = GameObject.Find("TGame").GetComponent<Interface>();
        
        int TargetAccIndex = GetIndexLastAccessories;
        // The last accessory index selects the innermost design this cell belongs to.
        MemoryController.DictionaryDesigns CurrentAccessories = Controller.ListDictionaryDesigns[TargetAccIndex];
        MemoryController.TypeDesigns DesignType = CurrentAccessories.type;
        string s = string.Empty;
        // Only If, For and While add text; any other design type leaves s empty, and that empty
        // string is still passed to ShowLoopInfo.
        switch (DesignType)
        {
            case MemoryController.TypeDesigns.If:
                s += "Условие if: " + CurrentAccessories.parametrs;
                break;
            case MemoryController.TypeDesigns.For:
                s += "Кол-во повторений: " + CurrentAccessories.parametrs;
                break;
            case MemoryController.TypeDesigns.While:
                s += "Условие While: " + CurrentAccessories.parametrs;
                break;
        }
        if (interf.CurMemoryMode != (int)Interface.ModeOfWork.Execution)
        interfaceController.ShowLoopInfo(s);
    }

	public void Increase() 
	{		
		int TargetIndex = transform.GetSiblingIndex(); 
		MemoryController Controller = transform.parent.GetComponent<MemoryController>(); 
		Interface interf = GameObject.Find("TGame").GetComponent<Interface>();
		
		int TargetAccIndex = GetIndexLastAccessories;
		MemoryController.DictionaryDesigns CurrentAccessories = Controller.ListDictionaryDesigns[TargetAccIndex];
		MemoryController.TypeDesigns DesignType = CurrentAccessories.type;

		// Inside a function, only the function body (second argument true) is tried for growth by
		// one cell.
		if (DesignType == MemoryController.TypeDesigns.Function)
		{
			//Если мы сейчас в функции и есть куда расширяться то расширяем
			if (Controller.GetAddIndexBody(TargetIndex, true) > 0 )
				Controller.Increase(TargetIndex, 1, Shift: true, stop: false);
		} 
		else
		{
			//Если мы в цикле
			if (Controller.GetAddIndexBody(TargetIndex, false) > 0 )
				Controller.Increase(TargetIndex, 1, Shift: false, stop: false);
			else 
			//если лезем в функцию
			if (Controller.GetAddIndexBody(TargetIndex, true) > 0) {
				Controller.Increase(TargetIndex, 1, Shift: true, stop: false);
				Controller.Debug();
			}
		}
	}

	public void Reduse() 
	{
		int TargetIndex = transform.GetSiblingIndex(); 
		MemoryController Controller = transform.parent.GetComponent<MemoryController>(); 
		Interface interf = GameObject.Find("TGame").GetComponent<Interface>();

		int TargetAccIndex = GetIndexLastAccessories;
		MemoryController.DictionaryDesigns CurrentAccessories = Controller.ListDictionaryDesigns[TargetAccIndex];
		MemoryController.TypeDesigns DesignType = CurrentAccessories.type;

		List<int> RuduceElements = new List<int>();
		int key = 0;

		// Both branches run identical steps, so the design type does not change the result here.
		if (DesignType == MemoryController.TypeDesigns.Function)
		{
			// Функции. 
			if (Controller.GetReduseListIndexs (TargetIndex).Count > 1) {
				RuduceElements = Controller.GetReduseListIndexs(TargetIndex);
				key = 0;
				// Takes the first key in TargetReduseIndex's enumeration order; if the dictionary
				// is empty, key stays 0 and Reduse still receives 0.
				foreach (KeyValuePair<int,int> item in Controller.TargetReduseIndex)
				{
					key = item.Key;
					break;
				}
				Controller.Reduse(TargetIndex, key);
				Controller.Debug();
				return;
			}

		} else 
			if (Controller.GetReduseListIndexs (TargetIndex).Count > 1) {
			RuduceElements = Controller.GetReduseListIndexs (TargetIndex);
			key = 0;
			foreach (KeyValuePair<int,int> item in Controller.TargetReduseIndex)
			{
				key = item.Key;
				break;
			}
			Controller.Reduse (TargetIndex, key);
			Controller.Debug ();
			return;
			}

	}
        
    //Call Window with parametrized commans
	public void AddCell() {     

        //Contain the info about curnet Component and its parent
        int TargetIndex = transform.GetSiblingIndex(); 
		MemoryController Controller = transform.parent.GetComponent<MemoryController>(); 
		Interface interf = GameObject.Find("TGame").GetComponent<Interface>();

        //Get main object:
        int TargetAccIndex = GetIndexLastAccessories;
		MemoryController.DictionaryDesigns CurrentAccessories = Controller.ListDictionaryDesigns[TargetAccIndex];
		MemoryController.TypeDesigns DesignType = CurrentAccessories.type;
        bool IsFunction = DesignType == MemoryController.TypeDesigns.Function;

		// The command chosen by the current player in the current game state.
		int selectedCommand = interf.GetCurrentSost().SelectCommand[interf.GetCurrentSost().IndexCurrentPlayer];
		switch (CurrentCellType)
		{   
			case CellType.free:
			case CellType.command:                
                // A count of 1 means the stack holds only the base entry, so the cell is outside
                // every design and the click adds nothing.
                if (ListAccessories.Count != 1)
                {
                    // Plain commands are stored with a one-based parameter: selection 4 is saved
                    // as "5".
                    if (selectedCommand < 100)
                    {
                        Controller.Add(MemoryController.TypeDesigns.Command, TargetIndex, 1, (selectedCommand + 1).ToString());
                    }
                    else
                    {
                         // Codes 100 to 104 each open one design window after hiding the others
                         // and cap its body slider at the cell count from InBody.
                         switch (selectedCommand)
                         {
                             case 100:
                                interfaceController.HiddenAllLoopWindow();
                                 interfaceController.forWindow.SetActive(true);
                                 interfaceController.forWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<UnityEngine.UI.Slider>().maxValue = Controller.InBody(TargetIndex, false);
                                 break;
                             case 101:
                                interfaceController.HiddenAllLoopWindow();
                                 interfaceController.whileWindow.SetActive(true);
                                 interfaceController.whileWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<UnityEngine.UI.Slider>().maxValue = Controller.InBody(TargetIndex, false);
                                break;            
                             case 102:
                                interfaceController.HiddenAllLoopWindow();
                                 interfaceController.doWhileWindow.SetActive(true);
                                 interfaceController.doWhileWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<UnityEngine.UI.Slider>().maxValue = Controller.InBody(TargetIndex, false);
                                break;
                             case 103:
                                interfaceController.HiddenAllLoopWindow();
                                 interfaceController.ifWindow.SetActive(true);
                                 interfaceController.ifWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<UnityEngine.UI.Slider>().maxValue = Controller.InBody(TargetIndex, false);
                                break;
                             case 104:
                                interfaceController.HiddenAllLoopWindow();
                                 interfaceController.ifElseWindow.SetActive(true);
                                 interfaceController.ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<UnityEngine.UI.Slider>().maxValue = Controller.InBody(TargetIndex, false);
                                 // If-else has two sliders, one for each branch, and both get the
                                 // same maximum.
                                 interfaceController.ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountSliderELSE").GetComponent<UnityEngine.UI.Slider>().maxValue = Controller.InBody(TargetIndex, false);
                                break;     
                            default:
                                break;
                         }
                        // Runs for every code of 100 or more, including codes the switch does not
                        // match.
                        Controller.EndIndexFunction = TargetIndex;
                    }
                }
					
				// Icon and none cells fall outside this switch, so AddCell does nothing for them.
				break;
		}
    }

	public void OnClick() { 

        int TargetIndex = transform.GetSiblingIndex(); 
		MemoryController Controller = transform.parent.GetComponent<MemoryController>(); 
		Interface interf = GameObject.Find("TGame").GetComponent<Interface>();

		int TargetAccIndex = GetIndexLastAccessories;
		MemoryController.DictionaryDesigns CurrentAccessories = Controller.ListDictionaryDesigns[TargetAccIndex];
		MemoryController.TypeDesigns DesignType = CurrentAccessories.type;
		bool IsFunction = DesignType == MemoryController.TypeDesigns.Function;

		switch (interf.CurMemoryMode)
		{
			case (int)Interface.ModeOfWork.Execution: {
				// The cell at position 0 is never deleted.
				if (TargetIndex != 0) 
				{
					Controller.Del(TargetIndex);
				}
				break;
			}
			default:
				AddCell();
				break;
		}

		if (interf.CurMemoryMode != (int)Interface.ModeOfWork.Execution &&
            CurrentCellType == CellType.icon)
		{
			// GetMouseButtonDown is true only in the frame the button was pressed: button 1 grows
			// the design and button 0 shrinks it. This happens after AddCell has already run,
			// which does nothing for icon cells.
			if (Input.GetMouseButtonDown(1)) Increase();
			if (Input.GetMouseButtonDown(0)) Reduse();
		}

        // Runs after every click, whatever branch was taken.
        Controller.Debug();
    }

    /// <summary>
    /// Entry of the nesting stack: Index keys into the controller's ListDictionaryDesigns. Because
    /// this is a class, copied lists share the same entries.
    /// </summary>
    public class Accessories
    {
        public int Index;
        public bool IsEnd;
        public Accessories(int index,bool isEnd = false) {
            Index = index;
            IsEnd = isEnd;
        }
	}

	/// <summary>
	/// Initial starts every cell as free; OnEnter, OnExit and the mouse-button handling in OnClick
	/// act only on icon.
	/// </summary>
	public enum CellType
	{
		none,
		free,
		icon,
		command,
	}

    public void Remove(int IndexRemove)
    {
        // If nothing matches, NewAcc stays null, and the call below then removes nothing unless
        // the list holds a null entry.
        Accessories NewAcc = null;
        foreach (var item in ListAccessories)
        {
            if (item.Index==IndexRemove)
            {
                NewAcc = item;
                break;
            }
        }
        ListAccessories.Remove(NewAcc);
    }
}
