/*
 * Base class for the level objects: it holds colours, requires a GResetLevel and shows a hover
 * tooltip. Mouse enter and exit flip showDescription and move the scene object named targetConnect
 * either to DirectionObject or away to (1000,1000,1000). OnGUI then fills Description once, from
 * whichever known component sits on the same object, and draws it beside the cursor.
 */
using UnityEngine;
using GalbeVia;

public abstract class GOAdapter : MonoBehaviour 
{
	 public Color CurrentColor;
	public Color BasicColor;
	
	bool showDescription = false;
	string Description = null;

	/// <summary>
	/// Vector3.zero means unset. OnGUI replaces it with (1000,1000,1000), the same spot where the
	/// mouse-exit handler parks targetConnect.
	/// </summary>
	public Vector3 DirectionObject = Vector3.zero;

	GameObject targetConnect;
	
	public abstract void GResetLevel(Position pos = default(Position), Directions dir = Directions.dirNull);

	public virtual void SetBasicColor(Color InputColor)
	{
		BasicColor = InputColor;
		CurrentColor = BasicColor;
		Renderer rend = transform.GetComponent<MeshRenderer>();
		
		rend.material.color = CurrentColor;
	}

	void OnMouseEnter()
	{
		showDescription = !showDescription;
		GameObject.Find("targetConnect").transform.position = DirectionObject;
	}

	void OnMouseExit()
	{
		showDescription = !showDescription;
		GameObject.Find("targetConnect").transform.position = Vector3.one * 1000f;
	}

	void OnGUI()
	{
		if (DirectionObject == Vector3.zero)
			DirectionObject = Vector3.one * 1000f;

		GUI.skin.box.wordWrap = true;

		if (showDescription)
		{
			GUI.skin.box.alignment = TextAnchor.UpperLeft;
			GUI.skin.box.fontStyle = FontStyle.Bold;

			// Description is only built while empty, so the component lookups run once per object,
			// and the first matching type in this chain wins.
			if (string.IsNullOrEmpty(Description))
			{
				if (GetComponent<GBarrier>())
					Description = "Силовой барьер. Через него нельзя пройти, если он включен. Обычно включается/выключается переключателем.";

				else if (GetComponent<GEnergyBot>())
					Description = "Энергобот. Умеет подзаряжать себя и других роботов. Умеет использовать телепорт.";

				else if (GetComponent<GHuman>())
					Description = "Робот гуманоид. Умеет ходить, прыгать, активировать объекты.";

				else if (GetComponent<GLamp>())
					Description = "Энергетический паразит. Занимает место на котором могли бы расти кристаллы. Их умеет убирать робот гуманоид.";

				else if (GetComponent<GPiker>())
					Description = "Робот сборщик. Умеет собирать кристаллы. Не умеет поворачиваться, может ходить боком и спиной вперед, умеет использовать телепорт.";

				else if (GetComponent<GResource>())
					Description = "Кристаллы которые выращивают на космических платформах. Их может собирать только сборщик ресурсов.";

				else if (GetComponent<GScout>())
					Description = "Робот разведчик. Умеет летать, смотреть вверх и вниз. Не воздействует на объекты.";

				else if (GetComponent<GSwitch>())
					Description = "Переключатель. Может быть связан почти с любым объектом в игре. Изменяет его состояния, подробности смотрите справочнике. Назначение переключателя определяется по его цвету и пиктограмме.";


				else if (GetComponent<GTeleport>())
				{
					Description = "Телепорт. Переносит объект из одной точки пространства в другую.";
					GameObject.Find("targetConnect").transform.position = DirectionObject;
				}

				else if (GetComponent<GTurret>())
					Description = "Турель. Охранное устройство, которое наносит урон лазером.";
			}

            // Input.mousePosition counts y from the bottom while GUI rects count from the top,
            // hence Screen.height minus y. At 1920x1080 with the cursor at (100, 800), the box
            // sits at (130, 280) and measures 384 by 216.
            GUI.Box(new Rect(Input.mousePosition.x + 30f, Screen.height - Input.mousePosition.y, Screen.width / 5, Screen.height / 5), Description);
			
		}
		else
		{
			// GUI.skin is shared, so the non-hover branch puts the box style back to normal,
			// top-centred text.
			GUI.skin.box.fontStyle = FontStyle.Normal;
			GUI.skin.box.alignment = TextAnchor.UpperCenter;
		}
	}
}
