/*
 * Keeps a grid of program cells, one CellController per child, plus the building blocks laid over
 * them, and turns the grid into a program string. Each block has a record in ListDictionaryDesigns
 * under a growing key. Cells carry a stack of such keys, a marker image named with the key sits on
 * the block's last cell, and an icon cell opens the block. Initial must run first. Add, Del,
 * Increase and Reduse reshape blocks by moving and resetting children, so sibling order is program
 * order. Reduse needs TargetReduseIndex from GetReduseListIndexs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MemoryController : MonoBehaviour {

	private Interface interfaceController;
	/// <summary>
	/// free_cell_amount counts cells not taken by top-level blocks. Adding a Function or growing
	/// with Shift subtracts from it. Deleting cells of a top-level block and reducing a top-level
	/// block add back to it. All_Count_Cell keeps the total given to Initial.
	/// </summary>
	public int free_cell_amount,All_Count_Cell;
	//Типы строительных блоков
	public enum TypeDesigns{None,If,Else,For,While,DoWhile,Function,Command};
	//Вложеность блоков
	public Dictionary<int,DictionaryDesigns> ListDictionaryDesigns;
	/// <summary>
	/// Icon sprite per block type, filled in Initial; Command and None have no entry.
	/// </summary>
	public Dictionary<TypeDesigns,Sprite> TypeToIcon;
	/// <summary>
	/// Next key for ListDictionaryDesigns. The same number names the marker object and is the
	/// accessory pushed on the block's cells, so it ties record, cells and marker together; it is
	/// only ever incremented.
	/// </summary>
	public int EndListIndex;
	//индекс начальной точки всех строительных блоков, с которой они будут отображаться.
	public int CountFunction;
	//кол-во функций
	public List<Color> Colors;
	//Цвета всех блоков
	public int IndexCurColors;
	//Индекс цвета текущего
	public class DictionaryDesigns{
		/// <summary>
		/// size counts the block's body cells and is changed by Increase and Reduse. NestingLevel
		/// is the target cell's accessory count plus one. parametrs holds the function number for
		/// Function blocks and the caller's text otherwise, which Parse emits as condition or loop
		/// argument.
		/// </summary>
		public TypeDesigns type;
		//Тип блока
		public int size;
		// размер блока
		public Color color = new Color(0f,0f,0f,1f);
		// Цвет блока
		public int NestingLevel = 1;
		// Вложенность
		public string parametrs = string.Empty;
		// параметры 
		public DictionaryDesigns(TypeDesigns _type = TypeDesigns.None,int _size = 1,int _NestingLevel = 1,string _parametrs = ""){
			type = _type;
			size = _size;
			NestingLevel = _NestingLevel;
			parametrs = _parametrs;
		}
		//Установка цвета
		public void SetColor(Color _color){
			color = _color;
		}
	}
	/// <summary>
	/// Filled by GetReduseListIndexs: maps a cell's distance from the block end, counted over
	/// non-icon cells, to that cell's child index; Reduse reads it, so it must be rebuilt for the
	/// block before each Reduse.
	/// </summary>
	public Dictionary<int,int> TargetReduseIndex;
	//Словарь который содержит значения для деминуции указаного тригера, по типу quest1 размер -3
	public int EndIndexFunction;
	//Указвает на конец блока
	void Start () {
		//Инициализация первичных значений
		free_cell_amount = 0;
		All_Count_Cell = 0;
		// Start only caches the Interface found on the TGame object; the real setup is Initial,
		// which has to run before the other methods here.
		interfaceController = GameObject.Find("TGame").GetComponent<Interface>();
	}
	public void Initial(int all_count_cell){
		//Конструктор класса
		All_Count_Cell = all_count_cell;
		free_cell_amount = All_Count_Cell;
		EndListIndex = 0;
		CountFunction = 0;
		ListDictionaryDesigns = new Dictionary<int, DictionaryDesigns>();
		// Key 0 holds an empty None record, so the first real block is stored under key 1.
		ListDictionaryDesigns.Add(EndListIndex,new DictionaryDesigns());
		//Реализвали мою концепцию "стака"
		EndListIndex++;
		//Добавление текстур в ключ словаря
		TypeToIcon = new Dictionary<TypeDesigns,Sprite>();
		Interface Interf = GameObject.Find("TGame").GetComponent<Interface>();
		TypeToIcon.Add(TypeDesigns.For,Interf.forIcon);
		TypeToIcon.Add(TypeDesigns.While,Interf.whileIcon);
		TypeToIcon.Add(TypeDesigns.DoWhile,Interf.doWhileIcon);
		TypeToIcon.Add(TypeDesigns.If,Interf.ifIcon);
		TypeToIcon.Add(TypeDesigns.Else,Interf.ifElseIcon);
		TypeToIcon.Add(TypeDesigns.Function,Interf.funcIcon);
		//Добавление цветов
		Colors = new List<Color>();
		// Palette as newline-separated R,G,B triples in 0-255; each value is divided by 255, so
		// 110,197,126 becomes about (0.431, 0.773, 0.494). Splitting on '\n' leaves a trailing
		// '\r' on the numbers, which float.Parse accepts as trailing whitespace.
		string colors_string = "0,0,0\r\n110,197,126\r\n232,211,249\r\n195,87,90\r\n157,173,206\r\n81,247,235\r\n182,244,94\r\n220,112,203\r\n67,253,125\r\n117,175,242\r\n173,122,217\r\n249,149,153\r\n217,188,74\r\n231,70,177\r\n78,186,159\r\n186,246,163\r\n217,173,75\r\n74,142,173\r\n148,202,224\r\n234,142,78\r\n172,230,77\r\n238,113,107\r\n230,86,228\r\n251,211,113\r\n83,113,250\r\n234,212,186\r\n249,157,160";
		string[] split_string = colors_string.Split('\n');
		foreach (string line in split_string) {
			string[] str = line.Split(',');
			float R = float.Parse(str[0])/255f;
			float G = float.Parse(str[1])/255f;
			float B = float.Parse(str[2])/255f;
			Colors.Add(new Color(R,G,B));
		}
		IndexCurColors = 0;
		//Инициализция ячеек
		foreach (Transform child in transform) {
			// Every child must carry a CellController; each is reset here, so Initial has to run
			// after the grid's children exist.
			child.GetComponent<CellController>().Initial();
		}
	}
	/// <summary>
	/// Despite the name, hands out palette colours in order and wraps to the first after the last,
	/// so consecutive blocks take consecutive entries.
	/// </summary>
	public Color GetRandomColor(){
		//Получение цвета
		Color Color_= Colors[IndexCurColors];
		if(IndexCurColors == Colors.Count - 1){
			IndexCurColors = 0;
		}else{
			IndexCurColors++;
		}
		return Color_;
	}
	/// <summary>
	/// Counts over the whole grid, not just neighbouring cells, the free cells whose innermost
	/// block key matches the given cell's.
	/// </summary>
	public int GetFreeCell(int IndexCell){
		//Получение колва свободных строительных блоков на том же уровне вложенности
		int CountFree = 0;
		int LastDesigns = GetCellControllerIndex(IndexCell).GetIndexLastAccessories;
		foreach (Transform child in transform) {
			CellController cellController = child.GetComponent<CellController>();
			if(cellController.GetIndexLastAccessories == LastDesigns && cellController.CurrentCellType == CellController.CellType.free ){
				CountFree++;
			}
		}
		return CountFree;
	}
	/// <summary>
	/// Indexes are sibling positions, which Add, Del and Increase keep changing, so an index holds
	/// only until the next reshaping call.
	/// </summary>
	public CellController GetCellControllerIndex(int indexTarget){
		// Гетер на массив ячеек
		return gameObject.transform.GetChild(indexTarget).GetComponent<CellController>();
	}
	/// <summary>
	/// Starter layout: a five-cell function at cell 0, then an If at cell 1 and an Else at cell 4,
	/// at the positions left by the previous Add.
	/// </summary>
	public void PushMe(){
		//Обучающая зона, когда начинается игра
		Add(TypeDesigns.Function,0,5);
		Add(TypeDesigns.If,1);
		Add(TypeDesigns.Else,4);
	}
	public void Add(TypeDesigns typeDesigns,int TargetCellIndex,int sizeDesigns = 1,string parametrs =""){
		//Добавление строительного блока
		CellController TargetCell = GetCellControllerIndex(TargetCellIndex);
		// CurNest is the target's depth; at depth 1, top level, no existing free cells are reused
		// and the whole body comes from the end of the grid.
		int CurNest = TargetCell.ListAccessories.Count;
		if(typeDesigns == TypeDesigns.Command){
			//Если комманда
			TargetCell.gameObject.transform.FindChild("main").GetComponent<Image>().sprite = GameObject.Find("TGame").GetComponent<Interface>().CurMemoryCommand;
			parametrs = GameObject.Find("TGame").GetComponent<Interface>().CurMemoryCommand.name;
			//Если это Аргумент
			if(interfaceController.GetChoosedCommandSprite().sprite.name == "$1" ){
				TargetCell.gameObject.transform.FindChild("main").GetComponent<Image>().color = interfaceController.GetChoosedCommandSprite().color;
				parametrs = "$"+interfaceController.GetChoosedCommandSprite().gameObject.transform.parent.name.Split(',')[1];
			}else{
				TargetCell.gameObject.transform.FindChild("main").GetComponent<Image>().color = Color.black;
			}
			TargetCell.CurrentCellType = CellController.CellType.command;
			TargetCell.ParamsCommand = parametrs;
		}else{
			//Если строительный блок
			Color Color_ = GetRandomColor();
			// Only Function blocks take a number from CountFunction and reduce free_cell_amount;
			// CountFunction is never decreased, so numbers are not reused after Del.
			if(typeDesigns == TypeDesigns.Function){
				//Если это фунция, сразу даем ей индекс
				parametrs = CountFunction.ToString();
				CountFunction++;
				free_cell_amount-=sizeDesigns;
			}
			DictionaryDesigns dictionaryDesigns = new DictionaryDesigns(typeDesigns,sizeDesigns,CurNest + 1,parametrs);
			dictionaryDesigns.SetColor(Color_);
			ListDictionaryDesigns.Add(EndListIndex,dictionaryDesigns);
			int SibIndx = TargetCell.gameObject.transform.GetSiblingIndex();
			List<Transform> list_child = new List<Transform>();
			bool is_on_edit = false;
			//проверка является ли эта клетка созданной полностью, т.к. если она пустая, то произодит ошибка при заполнении полной, по этому приходиться вводить костыли.
			int Update_Cnt = sizeDesigns;
			bool is_jump = false;
			while(Update_Cnt != 0 && CurNest != 1){
				CellController new_Cell =  transform.GetChild(SibIndx).GetComponent<CellController>();
				if(new_Cell.CurrentCellType == CellController.CellType.free && new_Cell.GetIndexLastAccessories == TargetCell.GetIndexLastAccessories){
					if(Update_Cnt == 1 && new_Cell.ListAccessories[new_Cell.ListAccessories.Count - 1].IsEnd )
						is_jump = true;
					list_child.Add(transform.GetChild(SibIndx));
					is_on_edit = true;
				}else{
					break;
				}
				Update_Cnt--;
				SibIndx++;
			}
			// Claimed cells get the new key as a non-ending accessory.
			list_child.ForEach(child => child.GetComponent<CellController>().Push(EndListIndex,false));
			// Moving the last claimed cell to the front makes it land last after the reversed
			// placement below, so it stays the closing cell.
			if(is_jump){
				Transform tmp = list_child[list_child.Count - 1];
				List<Transform> jumped_list = new List<Transform>();
				jumped_list.Add(tmp);
				for (int i = 0; i < list_child.Count - 1;i++)
					jumped_list.Add(list_child[i]);
				list_child = jumped_list;
			}

			// When every needed cell was found in place, the top accessory of list_child[0], which
			// lands last, is flagged as the block end.
			if(is_on_edit){
				CellController cell = list_child[0].GetComponent<CellController>();
				if(Update_Cnt == 0){
					cell.ListAccessories[cell.ListAccessories.Count - 1].IsEnd = true;
				}
			}
			// Any remaining count is taken from the end of the grid. With Update_Cnt 3 and 20
			// children, children 19, 18 and 17 are whitened and given the target's first CurNest
			// accessories plus the new key. Only child 19 is flagged as the end.
			for (int i = transform.childCount - 1;i >= transform.childCount - Update_Cnt; i--) {
				transform.GetChild(i).FindChild("main").GetComponent<Image>().color = Color.white;
				list_child.Add(transform.GetChild(i));
				//Создаем ячейки
				transform.GetChild(i).GetComponent<CellController>().PushRange(TargetCell.PeekRange(CurNest));
				//увеличиваем их листы доступа
				transform.GetChild(i).GetComponent<CellController>().Push(EndListIndex,i == transform.childCount - 1 ? true : false);
			}
			Interface interf = GameObject.Find("TGame").GetComponent<Interface>();
			// The marker image named with the block key goes into list_child[0] at child position
			// 1, tinted with the block colour; Del, Reduse and Increase find and move it by that
			// name.
			GameObject Add_GameObject = new GameObject();
			Add_GameObject.name = EndListIndex.ToString();
			Add_GameObject.transform.SetParent(list_child[0]);
			Add_GameObject.transform.SetSiblingIndex(1);
			Add_GameObject.AddComponent<Image>();
			Add_GameObject.AddComponent<LayoutElement>();
			Add_GameObject.GetComponent<Image>().type = Image.Type.Tiled;
			Add_GameObject.GetComponent<LayoutElement>().preferredWidth = 7f;
			Add_GameObject.GetComponent<Image>().sprite = interf.NullMemoryCellCommandSprite;
			Add_GameObject.GetComponent<Image>().color = Color_;
			// Each cell is moved to TargetCellIndex in turn, pushing earlier ones right, so the
			// body ends up in the reverse of list_child order: [A,B,C] becomes C,B,A.
			foreach (Transform child in list_child) {
				child.SetSiblingIndex(TargetCellIndex);
			}
			// The opening icon is a new prefab instance inserted at TargetCellIndex ahead of the
			// body, so the grid grows by one child per block and later cells shift one place.
			GameObject Cell_Begin = Instantiate(Resources.Load("CellCommand"),transform.position,transform.rotation) as GameObject;
			Cell_Begin.transform.SetParent(transform);
			CellController Cell_Controller = Cell_Begin.GetComponent<CellController>();
			Cell_Controller.Initial();
			Cell_Controller.PushRange(TargetCell.PeekRange(CurNest));
			Cell_Controller.Push(EndListIndex,false);
			Cell_Controller.CurrentCellType = CellController.CellType.icon;
			Cell_Begin.name = "Cell_Begin_" + typeDesigns.ToString();
			Cell_Begin.transform.SetSiblingIndex(TargetCellIndex);
			Cell_Begin.transform.FindChild("main").GetComponent<Image>().sprite = TypeToIcon[typeDesigns];
			Cell_Begin.GetComponent<Image>().color = Color_;
			// Only now does the key advance, so every push above used the same key.
			EndListIndex++;
		}
		Debug();
	}
	public void Debug(){
		//Дебагер
		UnityEngine.Debug.Log(this.free_cell_amount + " " + CountFunction.ToString() + " " + ListDictionaryDesigns.Count);
	}
	public void Del(int TargetCellIndex){
		//Деконструктор
		CellController TargetCell = GetCellControllerIndex(TargetCellIndex);
		int lastIndex = TargetCell.GetIndexLastAccessories;
		TypeDesigns type_ = ListDictionaryDesigns[lastIndex].type;
		int nest = ListDictionaryDesigns[lastIndex].NestingLevel;
		string funcNumber = ListDictionaryDesigns[lastIndex].parametrs;
		switch(TargetCell.CurrentCellType){
		case CellController.CellType.icon:
			//Если блок это структура из блоков
			//Проходимся по всем дочерним элементам которые отображаются
			for (int i = 0; i < gameObject.transform.childCount;i++) {
				Transform node = gameObject.transform.GetChild(i);
				CellController cellController = node.GetComponent<CellController>();
				if(cellController.IsIndexOf(lastIndex) ){
					// поелементно удаляем
					if(cellController.CurrentCellType == CellController.CellType.icon){
						GameObject go = node.gameObject;
						// Detaching from this grid before Destroy, which takes effect later, drops
						// the child count at once; i-- then revisits the index the next child slid
						// into.
						go.transform.SetParent(GameObject.Find("TGame").transform);
						Destroy(go);
						i--;
					}else{
						// Cells go back to free_cell_amount only when the deleted block's icon is
						// two accessories deep, that is at top level.
						if(TargetCell.ListAccessories.Count == 2){
							free_cell_amount++;
						}
						//деиницилизируем
						cellController.CurrentCellType = CellController.CellType.free;
						cellController.ParamsCommand = string.Empty;
						cellController.transform.FindChild("main").GetComponent<Image>().sprite = GameObject.Find("TGame").GetComponent<Interface>().NullMemoryCellCommandSprite;
						cellController.transform.FindChild("main").GetComponent<Image>().color = Color.white;
						//Удаляем дочерние объкеты
						foreach (int ListTargerIndexs in cellController.PeekRangeIndexs(nest)) {
							if(cellController.transform.FindChild(ListTargerIndexs.ToString())){
								GameObject go = cellController.transform.FindChild(ListTargerIndexs.ToString()).gameObject;
								go.transform.SetParent(GameObject.Find("TGame").transform);
								Destroy(go);
							}
						}
						//Чистим с помощью IndexControllers лист доступа
						List<int> returnList = cellController.PopRange(nest);
						foreach (int item in returnList) {
							ListDictionaryDesigns.Remove(item);
						}
						//Если функция, то помечяем этот трегер как неактивный
						if(type_ == TypeDesigns.Function){
							cellController.transform.FindChild("main").GetComponent<Image>().color = Color.grey;
							//находим ее в меню и уничтожаем
							foreach (Transform child in interfaceController.MemoryCommandsList) {
								UnityEngine.Debug.Log(child.name);
								if(child.FindChild("Background").GetComponent<Image>().sprite.name == "$1"){
									string[] par = child.name.Split(',');
									if(par.Length > 1 && par[1] == funcNumber){
										child.SetParent(GameObject.Find("TGame").transform);
										Destroy(child.gameObject);
										break;
									}
								}
							}
						}
					}
				}
			}
			break;
		case CellController.CellType.command:
			//если комманда, то ее просто удаляем
			TargetCell.CurrentCellType = CellController.CellType.free;
			TargetCell.ParamsCommand = string.Empty;
			TargetCell.gameObject.transform.FindChild("main").GetComponent<Image>().sprite = GameObject.Find("TGame").GetComponent<Interface>().NullMemoryCellCommandSprite;
			TargetCell.gameObject.transform.FindChild("main").GetComponent<Image>().type = Image.Type.Sliced;
			TargetCell.gameObject.transform.FindChild("main").GetComponent<Image>().color = Color.white;
			break;
		}
		Debug();
	}
	//Логика для уменшения размера
	public List<int> GetReduseListIndexs(int TargetCellIndex){
		//Принимает индекс ячейки
		List<int> list_result = new List<int>();
		TargetReduseIndex = new Dictionary<int, int>();
		// получаем размер вложенности
		int countAcc = GetCellControllerIndex(TargetCellIndex).ListAccessories.Count;
		//получаем  индекс блока
		int lastIndex = GetCellControllerIndex(TargetCellIndex).GetIndexLastAccessories;
		// Walks the body backwards from its end. NearIndex grows on each non-icon cell, so it is
		// the distance from the end in body cells. It records direct body cells and icons of
		// blocks nested one level in. With end 7, target 4 and plain body cells 5-7, keys 1, 2 and
		// 3 map to 7, 6 and 5.
		int EndIndex = GetEndIndexBody(TargetCellIndex);
		int NearIndex = 0;
		for (int i = EndIndex; i > TargetCellIndex;i--) {
			CellController cellController = GetCellControllerIndex(i);
			if(cellController.CurrentCellType != CellController.CellType.icon){
				NearIndex++;
			}
			//находим по индексуу блока
			if(cellController.GetIndexLastAccessories == lastIndex){
				list_result.Add(NearIndex);
				//высчитываем разницу эталон-ячейка.
				TargetReduseIndex.Add(NearIndex,i);
			}else if(cellController.CurrentCellType == CellController.CellType.icon && cellController.ListAccessories.Count - 1 == countAcc){
				//если вложенность эталонной ячейки равна иконке, то добавляем ее в листы
				list_result.Add(NearIndex);
				TargetReduseIndex.Add(NearIndex,i);
			}
		}
		//возвращает индекс доступа по иконым и размерам блоков
		return list_result;
	}
	public void Reduse(int TargetCellIndex,int Size){
		//получаем конец строительного блока
		int EndIndex = GetEndIndexBody(TargetCellIndex);
		//получапем индекс из словаря 
		int Array_Index = TargetReduseIndex[Size] - 1;
		Transform Tran = GetCellControllerIndex(Array_Index).gameObject.transform;
		int target_to_cut_index = GetCellControllerIndex(TargetCellIndex).GetIndexLastAccessories;
		//Дальше просто добавляем нашу хвостовую часть в списки доступа
		GetCellControllerIndex(EndIndex).transform.FindChild(target_to_cut_index.ToString()).SetParent(Tran);
		GetCellControllerIndex(Array_Index).SetAccessoriesIndex(new CellController.Accessories(target_to_cut_index,true));
		//Попытка обновить
		bool is_finish = false;
		// Del runs on each recorded cell until the entry keyed Size is processed, clearing
		// commands and nested blocks in the cut-off tail; Del leaves free cells as they are.
		foreach( KeyValuePair<int,int> kvp in TargetReduseIndex)
		{
			//Уменьшаем используя Del
			if(kvp.Key == Size){
				is_finish = true;
			}
			Del(kvp.Value);
			if(is_finish)
				break;
		}
		List<CellController.Accessories> get_accessors = GetCellControllerIndex(TargetCellIndex).PeekRange(target_to_cut_index);
		// For a top-level block the same index is used each pass: the cell there is reset, greyed
		// and sent to the end of the grid, so the next cell slides into its place. For nested
		// blocks the cells are reset in place and given the target's peeked accessories.
		for (int i = TargetReduseIndex[Size]; i < TargetReduseIndex[Size] + Size; i++) {
			//В конце концов добавляем ячейки (ячейка функции уходит в конец, и на её место встаёт следующая)
			CellController to_insert_cells =  GetCellControllerIndex(GetCellControllerIndex(TargetCellIndex).ListAccessories.Count == 2 ? TargetReduseIndex[Size] : i);
			to_insert_cells.Initial();
			if(GetCellControllerIndex(TargetCellIndex).ListAccessories.Count == 2){
				to_insert_cells.transform.FindChild("main").GetComponent<Image>().color = Color.grey;
				to_insert_cells.transform.SetSiblingIndex(transform.childCount);
			}else{
				to_insert_cells.PushRange(get_accessors);
			}
		}
		if(GetCellControllerIndex(TargetCellIndex).ListAccessories.Count == 2)
			free_cell_amount += Size;
		ListDictionaryDesigns[target_to_cut_index].size -= Size;
		Debug();
	}
	/// <summary>
	/// Opens the function window. With Shift set, GetAddIndexBody just returns free_cell_amount, so
	/// the slider maximum is the free cell count. EndIndexFunction becomes childCount minus that
	/// count.
	/// </summary>
	public void AddFunction(){
		Interface intf = GameObject.Find("TGame").GetComponent<Interface>();
		intf.HiddenAllLoopWindow();
		intf.funcWindow.SetActive(true);
		//Обнговляем слайдер
		intf.funcWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().maxValue = GetAddIndexBody(transform.childCount-free_cell_amount,true);
		EndIndexFunction = transform.childCount-free_cell_amount;
		
	}
	//Ищем может ли блок поместиться в тело другого не влезая в пролемы
	public int InBody(int TargetCellIndex, bool Shift = false){
		int add = 0;
		if(!Shift){
			CellController cellController = GetCellControllerIndex(TargetCellIndex);
			int CurrAccessories = cellController.ListAccessories.Count;
			for (int i = TargetCellIndex; i < transform.childCount;i++) {
				CellController CurCellController = GetCellControllerIndex(i);
				if(CurCellController.CurrentCellType == CellController.CellType.free && CurrAccessories == CurCellController.ListAccessories.Count){
					add++;
				}else{
					break;
				}
			}
		}else{
			add = free_cell_amount;
		}
		return add;
	}
	public int GetAddIndexBody(int TargetCellIndex, bool Shift = false){
		int add = 0;
		if(!Shift){
			CellController cellController = GetCellControllerIndex(TargetCellIndex);
			int CurrAccessories = cellController.ListAccessories.Count;
			int EndIndex = GetEndIndexBody(TargetCellIndex);
			int Next_EndIndex = EndIndex+1;
			
			// Counts free cells after the block end that sit one level shallower, in the enclosing
			// block; used cells at that depth are passed over, and the first cell at any other
			// depth stops the count.
			for (int i = Next_EndIndex; i < transform.childCount;i++) {
				CellController CurCellController = GetCellControllerIndex(i);
				if(CurrAccessories - 1 == CurCellController.ListAccessories.Count){
					if(CurCellController.CurrentCellType == CellController.CellType.free)
						add++;
				}else{
					break;
				}
			}
		}else{
			add = free_cell_amount;
		}
		return add;
	}
	public int GetEndIndexBody(int TargetCellIndex){
		//Используем свойство последнего доступа, что повзоляет нам не использовать словарь
		CellController cellController = GetCellControllerIndex(TargetCellIndex);
		int first_lastAccessories = cellController.GetIndexLastAccessories;
		// Returns the last later child whose accessories include the target's innermost key; if
		// none does, the result is 1, not the target's own index.
		int EndIndex = 1;
		for (int i = TargetCellIndex + 1 ; i < transform.childCount; i++) {
			if(GetCellControllerIndex(i).IsIndexOf(first_lastAccessories)){
				EndIndex = i;
			}
		}
		return EndIndex;
	}
	public void Increase(int TargetCellIndex,int Size, bool Shift = false, bool stop = false){
		CellController TargetCell = GetCellControllerIndex(TargetCellIndex);
		int ChildCount = transform.childCount - 1;
		int lastIndex = TargetCell.GetIndexLastAccessories;
		// Получаем его конец тела
		int ENDIndex = GetEndIndexBody(TargetCellIndex);
		List<CellController.Accessories> TargetAccessories = TargetCell.PeekRange(TargetCell.ListAccessories.Count);
		// With Shift, new cells come from the end of the grid and are inserted before the block's
		// end cell.
		if(Shift){
			CellController EndCellController = GetCellControllerIndex(ENDIndex);
			List<Transform> FilterList = new List<Transform>();
			bool FoundedTargetCell = false;
			List<int> list_stop = new List<int>();
			// An end cell with more than two children also ends other blocks. Markers before this
			// block's marker are lifted off with their accessories to be re-attached later. Blocks
			// whose markers follow are each grown by one, in reverse marker order. Unless stop is
			// set, the target is then grown by one without Shift and the call ends.
			if(EndCellController.transform.childCount > 2){
				foreach (Transform child in EndCellController.gameObject.transform) {
					if(child.name != "main" && child.name != lastIndex.ToString() && !FoundedTargetCell){
						FilterList.Add(child);
						EndCellController.Remove(int.Parse(child.name));
					}else if(FoundedTargetCell){
						list_stop.Add(int.Parse(child.name));
					}
					if(child.name == lastIndex.ToString())
						FoundedTargetCell = true;
				}
				list_stop.Reverse();
				int grownCount = 0;
				foreach (int item in list_stop) {
					foreach (Transform child in transform) {
						if(child.GetComponent<CellController>().GetIndexLastAccessories == item){
							Increase(child.GetSiblingIndex(),1,grownCount == 0 && child.GetComponent<CellController>().ListAccessories.Count == 2,true);
							grownCount++;
							break;
						}
					}
				}
				if(FoundedTargetCell && !stop){
					Increase(TargetCellIndex,1,false,false);
					return;
				}
			}
			CellController lc = null;
			// ChildCount was fixed before the loop, so each pass takes whatever child is now last.
			// Its accessories become key 0 plus the target's list, and it moves to ENDIndex,
			// pushing the old end cell right.
			for (int i = 0; i < Size; i++) {
				lc = GetCellControllerIndex(ChildCount);
				lc.ListAccessories = new List<CellController.Accessories>();
				lc.ListAccessories.Add(new CellController.Accessories(0,false));
				lc.PushRange(TargetAccessories);
				lc.gameObject.transform.SetSiblingIndex(ENDIndex);
				lc.transform.FindChild("main").GetComponent<Image>().color = Color.white;
				//Создаем ячейки
			}
			// Lifted markers go onto the last inserted cell, which gains their keys as ending
			// accessories.
			foreach (Transform child in FilterList) {
				child.SetParent(lc.transform);
				lc.Push(int.Parse(child.name),true);
			}
			// Every block in the target's accessory list, outer ones included, grows by Size, and
			// free_cell_amount shrinks by the same amount.
			foreach (CellController.Accessories item in TargetAccessories) {
				ListDictionaryDesigns[item.Index].size += Size;
			}
			free_cell_amount-=Size;
		}else{
			// Without Shift, the marker moves through the next Size cells after the end and
			// settles on the last free one. Each free cell in range gets the key pushed as an end,
			// and the record grows by Size.
			int i_ = ENDIndex+1;
			CellController CurCellController = GetCellControllerIndex(i_);
			CellController lastCellController = GetCellControllerIndex(ENDIndex);
			Transform Go = lastCellController.transform.FindChild(lastIndex.ToString());
			for (; i_ <= ENDIndex+Size; i_++) {
				CurCellController = GetCellControllerIndex(i_);
				if(CurCellController.CurrentCellType == CellController.CellType.free){
					Go.SetParent(transform.GetChild(i_));
					Go.SetSiblingIndex(1);
					TargetCell.SetAccessoriesIndex(new CellController.Accessories(lastIndex,false));
					Go.parent.transform.GetComponent<CellController>().Push(int.Parse(Go.name),true);
				}
			}
			ListDictionaryDesigns[lastIndex].size += Size;
		}
		Debug();
	}
	//Тут перечень доп функций, парсинга и дел
	public bool IsStopDelimetr(string STR){
		//Делитер
		if(STR.Length == 0){
			return false;
		}
		return "\'(".IndexOf(STR[STR.Length-1]) == -1;
	}
	public string ToRealCondition(string com){
		
		// Перевод кириллицы в инглинг, что позволяет нам их читать.
		string res_string = string.Empty;
		// Reads exactly the first three space-separated tokens and joins them without spaces. A
		// token with a dot keeps its prefix and maps the Cyrillic name after it; the rangefinders
		// also map a third dot part. "R.Здоровье > 5" becomes "R.hp>5", and an unknown name leaves
		// just "R.".
		string[] commandsSplit = com.Split(' ');
		for (int i = 0; i < 3; i++) {
			string[] split = commandsSplit[i].Split('.');
			string prefix = string.Empty;
			string postfix = string.Empty;
			if(split.Length > 1){
				prefix = split[0];
				res_string+=prefix+'.';
				postfix = split[1];
				switch (postfix) {
				case "Направление":
					res_string+="compas";
					break;
				case "Здоровье":
					res_string+="hp";
					break;
				case "Заряд":
					res_string+="charge";
					break;
				case "Кристаллы":
					res_string+="pick";
					break;
				case "Дальномер":
					res_string+="ra.";
					switch (split[2]) {
					case "Север":
						res_string+="North";
						break;
					case "Юг":
						res_string+="South";
						break;
					case "Запад":
						res_string+="West";
						break;
					case "Восток":
						res_string+="East";
						break;
					case "Вверх":
						res_string+="Top";
						break;
					case "Вниз":
						res_string+="Bottom";
						break;
					}
					break;
				case "ЛокДальномер":
					res_string+="rr.";
					switch (split[2]) {
					case "Впереди":
						res_string+="Forward";
						break;
					case "Сзади":
						res_string+="Backward";
						break;
					case "Слева":
						res_string+="Left";
						break;
					case "Справа":
						res_string+="Right";
						break;
					}
					break;
				}
			}else{
				res_string+=split[0];
			}
		}
		return res_string;
	}
	/// <summary>
	/// Despite the name, returns the sibling index of the last cell carrying the key, or 0 if none;
	/// Parse closes the block after that index.
	/// </summary>
	public int GetRealSize(int targetIndex){
		int size = 0;
		foreach (Transform child in transform) {
			if(child.GetComponent<CellController>().IsIndexOf(targetIndex)){
				size = child.GetSiblingIndex();
			}
		}
		return size;
	}
	/// <summary>
	/// Rebuilt by each Parse: maps a function number to the sibling index of its icon cell.
	/// </summary>
	public Dictionary<int,int> GetNumberFunction;
	// Где как ключ - индекс функции, а как значение - индекс ее блока
	public string Parse(){
		// Each icon opens a construct and pushes "endIndex,closer" on decor. After every cell,
		// entries whose end index is that cell are popped and their closers appended, innermost
		// first since it was pushed last. Function 0 holding commands a and b yields "0(a,b)", and
		// later functions are prefixed with ';'.
		GetNumberFunction = new Dictionary<int, int>();
		string result = string.Empty;
		int countFunc = 0;
		CellController TargetController = null;
		int sizeBlock = 0;
		Stack<string> decor = new Stack<string>();
		Transform Go = null;
		char delimetr = '\'';
		Transform Parent = transform;
		for (int i = 0; i < Parent.childCount; i++) {
			Go = Parent.GetChild(i);
			TargetController = Go.GetComponent<CellController>();
			switch (TargetController.CurrentCellType) {
			case CellController.CellType.icon:
				//Если иконка
				int indx_last_acc = TargetController.GetIndexLastAccessories;
				DictionaryDesigns targetCell = ListDictionaryDesigns[indx_last_acc];
				TypeDesigns currentType = targetCell.type;
				switch (currentType) {
				case TypeDesigns.If:
					//Добавляем в выражение
					if(IsStopDelimetr(result))
						result+=',';
					result+="[";
					result += ToRealCondition(targetCell.parametrs)+delimetr;
					//Вычиляем размер
					sizeBlock = GetRealSize(indx_last_acc);
					// An If flagged Is_IfElse closes its body with a quote instead of ']', and the
					// following Else's entry adds the ']', giving [cond'then'else].
					if(TargetController.Is_IfElse){
						decor.Push(sizeBlock+",\'");
					}else{
						decor.Push(sizeBlock+",]");
					}
					break;
				case TypeDesigns.Else:
					if(IsStopDelimetr(result))
						result+=',';
					sizeBlock = GetRealSize(indx_last_acc);
					decor.Push(sizeBlock+",]");
					break;
				case TypeDesigns.For:
					if(IsStopDelimetr(result))
						result+=',';
					// For writes its parameter as stored, while While and DoWhile pass theirs
					// through ToRealCondition; the digit after '{' tells the three loops apart.
					result+="{0"+delimetr + targetCell.parametrs + delimetr;
					sizeBlock = GetRealSize(indx_last_acc);
					decor.Push(sizeBlock+",}");
					break;
				case TypeDesigns.While:
					if(IsStopDelimetr(result))
						result+=',';
					result+="{1"+delimetr + ToRealCondition(targetCell.parametrs) + delimetr;
					sizeBlock = GetRealSize(indx_last_acc);
					decor.Push(sizeBlock+",}");
					break;
				case TypeDesigns.DoWhile:
					if(IsStopDelimetr(result))
						result+=',';
					result+="{2"+delimetr + ToRealCondition(targetCell.parametrs) + delimetr;
					sizeBlock = GetRealSize(indx_last_acc);
					decor.Push(sizeBlock+",}");
					break;
				case TypeDesigns.Function:
					if(countFunc != 0)
						result+=";";
					GetNumberFunction.Add(int.Parse(targetCell.parametrs),i);
					result+=targetCell.parametrs+"(";
					countFunc++;
					sizeBlock = GetRealSize(indx_last_acc);
					decor.Push(sizeBlock+",)");
					break;
				}
				break;
			case CellController.CellType.command:
				if(IsStopDelimetr(result))
					result+=',';
				result+=TargetController.ParamsCommand;
				break;
			}
			// Several blocks can end on the same cell, so popping repeats until the top entry ends
			// elsewhere.
			while (decor.Count > 0) {
				string[] indxS = decor.Peek().Split(',');
				if(int.Parse(indxS[0]) == i){
					decor.Pop();
					result+=indxS[1];
				}else{
					break;
				}
			}
		}
		return result;
	}
}
