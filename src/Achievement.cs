using UnityEngine;


public class Achievement{
	//Data of an achievement waiting in the display queue
	private int ID;
	private string Title;
	private string Desc;
	private int Reward;
	
	public Achievement(int id, string title, string desc, int money){
		ID = id;
		Title = title;
		Desc = desc;
		Reward = money;
	}

	public int GetID(){
		return ID;
	}

	public string GetTitle(){
		return Title;
	}

	public string GetDesc(){
		return Desc;
	}

	public int GetReward(){
		return Reward;
	}
}
