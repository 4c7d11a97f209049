/*
 * Sizes a menu button to fractions of the screen and wires its click to the game interface. The
 * chosen competition or level is passed as curIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompetitionAndLevelButtonSettings : MonoBehaviour {
	private LayoutElement buttonSetting;

	public int curIndex;

	void Start () 
	{
		
		buttonSetting = GetComponent<LayoutElement>();
		// This uses integer division, so 1080 / 20 gives 54 and 1070 / 20 gives 53.
		buttonSetting.preferredHeight = buttonSetting.minHeight = Screen.height / 20;
		buttonSetting.preferredWidth = buttonSetting.minWidth = Screen.width / 2.35f;		
	}

	/// <summary>
	/// Выбор соренования.
	/// </summary>
	public void ChooseCompetition()
	{
		// Each call adds one more listener, so calling it twice makes one click run the handler
		// twice.
		GetComponent<Button>().onClick.AddListener(() =>
			                                           {		
				// curIndex is read when the click happens, not when the listener was added.
				GameObject.Find("TGame").GetComponent<Interface>().ChooseCompetition(curIndex);
				GameObject.Find("SelectCompetition").SetActive(false);
				
				                                           });

	}

	/// <summary>
	/// Выбор уровня.
	/// </summary>
	public void ChooseLevel()
	{
		GetComponent<Button>().onClick.AddListener(() =>
			                                           {
				GameObject.Find("TGame").GetComponent<Interface>().ChooseLevel(curIndex);
				GameObject.Find("SelectLevel").SetActive(false);
				GameObject.Find("MainMenu").SetActive(false);
				// GameMenu is reached through Canvas because GameObject.Find does not return
				// inactive objects.
				GameObject.Find ("Canvas").transform.FindChild ("GameMenu").gameObject.SetActive (true);
				
				
			                                           });	
	}

	/// <summary>
	/// Выбрать уровень в игре.
	/// </summary>
	public void GameChooseLevel()
	{
		GetComponent<Button>().onClick.AddListener(() =>
			                                           {				
				                                           
				GameObject.Find("TGame").GetComponent<Interface>().GameChooseLevel(curIndex);				
				
				
			                                           });
	}
}
