using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// The bloomstone player references file.
public class PHreferences : ScriptableObject {

	// List of the player references. An example of a key reference is "Trophies".		
	[SerializeField]
	public List<RecordValue> AllValues = new List<RecordValue>();

	//HasKey
	public bool HasKey(string name){
		
		// Linear scan with ordinal key comparison. Find returns the first match, so with duplicate
		// keys only the first is ever seen.
		if(AllValues.Find(x => x.key == name) != null){
			
			return true;
		}
		
		return false;
		
	}

	//Delete a PHreference key
	public void DeleteKey(string name){
	   
		// Only the first matching record is removed. The file is saved only when something was
		// removed.
		RecordValue val = AllValues.Find(x => x.key == name);

		if(val != null){
			
			AllValues.Remove(val);	
			
			//Save
			SavePHreferences();
		}
	}

	//Get data in PHreferences from string "name" that should be of type "int"
	public int GetInt(string name, bool returnNegative = false){
	
		// AllValues is null when the loaded JSON is null.
		if(AllValues == null){
			// returnNegative lets a caller tell a missing key (-1) apart from a stored 0.
			if(returnNegative){	
				return -1;
			}
			return 0;
		}

		RecordValue val = AllValues.Find(x => x.key == name);

		if(val != null){			
			// Int32.Parse throws on text that is not an integer, such as "1.5" from SetFloat or
			// "True" from SetBool.
			return Int32.Parse(val.valuex);				
		}	

		if(returnNegative){	
			return -1;
		}

		return 0;
	}
	
	//Get data in PHreferences from string "name" that should be of type "bool"
	public bool GetBool(string name, bool returnNegative = false){
		
		if(AllValues == null){			
			return false;
		}
		
		RecordValue val = AllValues.Find(x => x.key == name);
		
		if(val != null){			
			// Boolean.Parse accepts "True"/"False" in any case, as SetBool writes them. It throws
			// on "1"/"0", so a key written by SetInt cannot be read here.
			return Boolean.Parse(val.valuex);				
		}	
		
		return false;
	}

	//Get data in PHreferences from string "name" that should be of type "float"
	public float GetFloat(string name){
		
		if(AllValues == null){			
			return 0.0f;
		}
		
		RecordValue val = AllValues.Find(x => x.key == name);
		
		if(val != null){			
			// This parse and the ToString in SetFloat both use the current culture. Stored text
			// must be read under the culture it was written in.
			return float.Parse(val.valuex);				
		}	

		return 0.0f;
	}	

	//Get data in PHreferences from string "name" that should be of type "string"
	public string GetString(string name){
		
		if(AllValues == null){			
			return string.Empty;
		}
		
		RecordValue val = AllValues.Find(x => x.key == name);
		
		if(val != null){	
			Debug.Log("GetString " + name + val.valuex);
			return val.valuex;				
		}	
		
		return string.Empty;
	}

	//Save data of type int with name "name" to PHreferences	
	public void SetInt(string name, int val){	
		
		RecordValue value = AllValues.Find(x => x.key == name);
		
		if(value == null){		
			
			// A new key is appended. An existing record is updated in place, so key order in the
			// file stays the same.
			AllValues.Add(new RecordValue(){key = name, valuex = val.ToString()});
		}else{		
			
			//Value found, update with new int value
			value.key = name;
			value.valuex = val.ToString();			
		}
		
		 
		//Save
		SavePHreferences();

	}
	
	//Save data of type Boolean with name "name" to PHreferences
	public void SetBool(string name, bool val){
		
		RecordValue value = AllValues.Find(x => x.key == name);
		
		if(value == null){		
			
			AllValues.Add(new RecordValue(){key = name, valuex = val.ToString()});
		}else{		
			
			//Value found, update with new bool value
			value.key = name;
			value.valuex = val.ToString();			
		}
		
		
		//Save
		SavePHreferences();
		
	}

	//Save data of type Float with name "name" to PHreferences
	public void SetFloat(string name, float val){
		
		RecordValue value = AllValues.Find(x => x.key == name);
		
		if(value == null){		
			
			AllValues.Add(new RecordValue(){key = name, valuex = val.ToString()});
		}else{		
			
			//Value found, update with new float value
			value.key = name;
			value.valuex = val.ToString();			
		}
		
		
		//Save
		SavePHreferences();
		
	}	

	//Save data of type string with name "name" to PHreferences	
	public void SetString(string name, string val){
		
RecordValue value;
Debug.Log("setString " + name + val + AllValues.Count.ToString());
		value = AllValues.Find(x => x.key == name);	
		

		if(value == null){			
			
			AllValues.Add(new RecordValue(){key = name, valuex = val});

Debug.Log("setString NEMA " + name + val);

		}else{		
			
			//Value found, update with new string value
			value.key = name;
			value.valuex = val;	
			
			Debug.Log("setString IMA" + name + val + " " + value.valuex);

Debug.Log("setString I M A "+AllValues.Find(x => x.key == name).valuex);

		}
		
		
		//Save
		SavePHreferences();
		
	}	

	//Save Player Health References to the player save file
	public void SavePHreferences(){
		// Serialises the whole list each time, and File.WriteAllText replaces the previous file.
		string jsonSaveString = JsonConvert.SerializeObject(AllValues);
		Save("prefs.json", jsonSaveString);
	}


	//Load Player Health References from the player save file	
	public void LoadPHreferences(){
		// A missing file comes back as an empty JSON list, which gives an empty list rather than
		// null. The whole list is replaced.
		string json = Load("prefs.json");
		
		AllValues = JsonConvert.DeserializeObject<List<RecordValue>> (json);	
	}
	

	public void Save(string name, string text)
	{			
		
		// Stored as prefs.json under Application.persistentDataPath.
		string path = Path.Combine(Application.persistentDataPath, name);
		File.WriteAllText(path, text);
	}
	
	public string Load(string name)
	{
		
		string path = Path.Combine(Application.persistentDataPath, name);
		
		if (!File.Exists(path))
		{			
			return JsonConvert.SerializeObject(new List<RecordValue>());
		}
		
		return File.ReadAllText(path);
	}	

	/// <summary>
	/// Every value type is stored as text in valuex. The Get methods parse it back.
	/// </summary>
	[Serializable]
	public class RecordValue{
		
		public string key;		
		public string valuex;
		
	}
	
void Start () {
	
}

void Update () {
	
}

}
