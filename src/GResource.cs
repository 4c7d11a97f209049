/*
 * Shows a cell's crystals as child objects. Initial hides all children and shows the first amount
 * of them, each Pick hides one after a 0.417 s delay, and GResetLevel shows the first amount
 * again.
 */
using UnityEngine;
using GalbeVia;

public class GResource : GOAdapter {
	private int KolResource;
	public GameObject[] childs;
	
	public void Initial(int amount)
	{
		int i = 0;
		 childs = new GameObject[transform.childCount];
		foreach (Transform n in transform)
		{
			childs[i] = n.gameObject;
			childs[i].SetActive(false);
			i++;
		}
		KolResource = amount;
		// An amount above the child count indexes past childs and throws.
		for (int g = 0; g < amount; g++)
			childs[g].SetActive(true);
		
	}
	
	bool DoPick()
	{
		if (KolResource == 0)
			return false;
		
		for (int g = 0; g < KolResource; g++)
		{
			if (childs[g].activeInHierarchy)
			{
				childs[g].SetActive(false);
				break;
			}
		}
		
		return true;
	}
	
	public bool Pick()
	{
		Invoke("DoPick", 0.417f);
		return true;
	}

	public override void GResetLevel(Position pos = default(Position), Directions dir = Directions.dirNull)
	{	
		for (int g = 0; g < KolResource; g++)
			childs[g].SetActive(true);
	}
}
