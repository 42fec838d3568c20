/*
 * Builds the campaign map by placing mission objects on a square map, either from saved positions
 * or by random sampling, then ties each one to its mission definition and its matches.
 * GenerateCampaign clears old objects, puts the command center at a given spot, places ECOS far
 * from it, then adds one mission per definition. Each new mission must be more than
 * MIN_MISSION_DISTANCE from every mission and under MAX_NEXT_MISSION_DISTANCE from the one before,
 * so the missions form a chain. The mission and match lists are shared with Operations, which is
 * why CleanUp destroys and clears them before each rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionGeneration : MonoBehaviour
{
	/// <summary>
	/// Sampled x and z run from -1000 to 999, because Random.Range(int, int) excludes its maximum:
	/// 0..1999 minus 1000.
	/// </summary>
	public static int MAP_SIZE = 2000;
	/// <summary>
	/// A new regular mission must land in a 500–550 ring around the last mission and also more than
	/// 500 from every other mission.
	/// </summary>
	public static int MIN_MISSION_DISTANCE = 500;
	public static int MAX_NEXT_MISSION_DISTANCE = 550;

	/// <summary>
	/// Caps both the number of whole-campaign attempts and the sampling attempts for a single
	/// mission.
	/// </summary>
	public static int MAX_SANE_LOOPS = 1000;

	public static float BIG_MISSION_RADIUS = 160.0f;
	public static float SMALL_MISSION_RADIUS = 100.0f;

	public GameObject missionGameObject;

	private List<GameObject> mMissionsRef;
	private List<GameObject> mMatchesRef;

	/// <summary>
	/// Static, so it is shared by every instance; it starts at 1 and goes up once per regular
	/// mission that is placed.
	/// </summary>
	public static int regularMissionNumber = 1;
	public static int sanityCheckCount = 0;

	/// <summary>
	/// The most recently placed mission, used as the anchor for the next maximum-distance check and
	/// as the target of SetUpMission.
	/// </summary>
	private GameObject lastMission;

	/// <summary>
	/// Rebuilds the map from saved player data, reading mission ids 1 through the definition count
	/// and placing each at its stored x, y and z.
	/// </summary>
	public void PlaceLoadedCampagin()
	{
		// CleanUp uses the lists from the previous run; on the first call they are still unset, so
		// it does nothing.
		CleanUp();
		
		mMissionsRef = Singleton<Operations>.Instance.missions;
		mMatchesRef = Singleton<Operations>.Instance.matches;
		
		for(int i = 1; i <= Singleton<DefDataManager>.Instance.GetMissionDefs().Count; i++)
		{
			DataMission dataMission = Singleton<PlayerDataManager>.Instance.GetMissionData(i);
			
			mMissionsRef.Add((GameObject)Instantiate(missionGameObject, new Vector3(dataMission.x, dataMission.y, dataMission.z), Quaternion.identity));
			
			mMissionsRef[mMissionsRef.Count - 1].transform.parent = this.gameObject.transform;
			lastMission = mMissionsRef[mMissionsRef.Count - 1];

			DefMission defMission = Singleton<DefDataManager>.Instance.GetMissionDef(i);
		
			SetUpMission(defMission, lastMission.GetComponent<OperationsMission>());

			if(defMission.missionType == (int)MissionType.CommandCenter)
			{
				SetNewMissionColor(Color.yellow);
			}
			else if(defMission.missionType == (int)MissionType.ECOS)
			{
				SetNewMissionColor(Color.grey);
			}
		}
	}
	
	/// <summary>
	/// Tries up to MAX_SANE_LOOPS complete layouts, and each attempt starts again from scratch.
	/// </summary>
	public void GenerateCampaign(Vector3 homeBasePos)
	{
		mMissionsRef = Singleton<Operations>.Instance.missions;
		mMatchesRef = Singleton<Operations>.Instance.matches;
		
		for(int i = 0; i < MAX_SANE_LOOPS; i++)
		{
			bool success = true;
			CleanUp();
			StartGeneration(homeBasePos);
			
			// A failed placement marks the attempt as failed, but the loop keeps going through the
			// rest of the definitions.
			for(int j = 0; j < Singleton<DefDataManager>.Instance.GetMissionDefs().Count; j++)
			{
				if(!GenerateNewMission())
				{
					success = false;
				}
				
				else if(regularMissionNumber <= Singleton<DefDataManager>.Instance.GetMissionDefs().Count && regularMissionNumber != 7)
				{
					// GenerateNewMission has already raised regularMissionNumber, so the first
					// regular mission placed (counter 1→2) gets definition 2.
					SetUpMission(Singleton<DefDataManager>.Instance.GetMissionDef(regularMissionNumber), lastMission.GetComponent<OperationsMission>());
				}
			}
			if(success)
			{
				return;
			}
		}
		
		// This is reached only after every attempt has failed.
		DialogDataTwoButtons data = new DialogDataTwoButtons("Could not generate a campaign", dialogNoClicked, dialogYesClicked, "OH!", "NO!", true);

		Singleton<ModalDialogManager>.Instance.ShowDialog<DialogTwoButtons>("Campaign Generation Failed", data, true, 0.7f);
	}

	private void dialogNoClicked()
	{
		
	}

	private void dialogYesClicked()
	{
		
	}
	
	/// <summary>
	/// The counter is reset only when both lists exist, together with destroying their objects.
	/// </summary>
	public void CleanUp()
	{
		if(mMissionsRef != null && mMatchesRef != null)
		{
			foreach(GameObject mission in mMissionsRef)
			{
				Destroy(mission);
			}
			
			mMissionsRef.Clear();
			foreach(GameObject match in mMatchesRef)
			{
				Destroy(match);
			}
			
			mMatchesRef.Clear();
			
			regularMissionNumber = 1;
		}
	}
	
	public void StartGeneration(Vector3 homeBasePos)
	{
		// The home base must be placed first, because ECOS and the regular missions measure their
		// distance from the existing missions.
		GenerateHomeBase(homeBasePos);

		GenerateECOS();
	}
	
	private void GenerateHomeBase(Vector3 position)
	{
		mMissionsRef.Add((GameObject)Instantiate(missionGameObject, position, Quaternion.identity));
		SetNewMissionColor(Color.yellow);
		
		lastMission = mMissionsRef[mMissionsRef.Count - 1];
		lastMission.transform.parent = this.gameObject.transform;

		DefMission defMission = GetMissionDefFromType(MissionType.CommandCenter);

		SetUpMission(defMission, lastMission.GetComponent<OperationsMission>());
	}

	/// <summary>
	/// Scans linearly and returns the first definition of the given type; if none matches, it logs
	/// an error and returns null.
	/// </summary>
	private DefMission GetMissionDefFromType(MissionType missionType)
	{
		foreach(DefMission mission in Singleton<DefDataManager>.Instance.GetMissionDefs())
		{
			if(mission.missionType == (int)missionType)
			{
				return mission;
			}
		}

		Debug.LogError("MissionGeneration.GetMissionDefFromType failed to find a mission of type {0}", missionType);
		return null;
	}

	private void GenerateECOS()
	{
		DefMission defMission = GetMissionDefFromType(MissionType.ECOS);
		
		// ECOS must be more than 0.45 × 2000 = 900 units from every mission already placed.
		GameObject ECOSMission = GenerateDistantMission(Color.grey, defMission.name);

		SetUpMission(defMission, ECOSMission.GetComponent<OperationsMission>());
	}

	private void PositionOperationsMatches(OperationsMatch[] opMatches)
	{
		// Only matches with a nonzero number use an index; the first gets -3, then -4, and so on,
		// because side is decremented after each one.
		int side = -4; 
		foreach(OperationsMatch opMatch in opMatches)
		{
			float radius = SMALL_MISSION_RADIUS;

			if(opMatch.matchNumber != 0)
			{
				DefMatch defMatch = Singleton<DefDataManager>.Instance.GetMatchDef(opMatch.matchNumber);

				if(defMatch.missionDef.missionType == (int)MissionType.CommandCenter
					|| defMatch.missionDef.missionType == (int)MissionType.ECOS)
				{
					radius = BIG_MISSION_RADIUS;
				}

				// The radius is scaled by 1.3, giving 130 for regular missions and 208 for the
				// command center or ECOS.
				opMatch.transform.localPosition = MathHelpers.CirclePoint3D(side + 1, defMatch.missionDef.GetMatchDefs().Count, radius * 1.3f, 0f);

                side--;
			}
		}
	}

	/// <summary>
	/// Assigns the definition's match ids to the mission's child match components in order, then
	/// registers, positions and names them. The object must have at least as many matches as the
	/// definition, or indexing fails; any extra children are destroyed.
	/// </summary>
	private void SetUpMission(DefMission defMission, OperationsMission operationsMission)
	{
		OperationsMatch[] opMatches = operationsMission.gameObject.GetComponentsInChildren<OperationsMatch>();
		
		int i = 0;
		foreach(DefMatch defMatch in defMission.GetMatchDefs())
		{
			opMatches[i].matchNumber = defMatch.defId;
			opMatches[i].gameObject.name = "Match " + (defMatch.defId).ToString();
			mMatchesRef.Add(opMatches[i].gameObject);
			i++;
		}
		PositionOperationsMatches(opMatches);

		for(int j = i; j < opMatches.Length; j++)
		{
			Destroy(opMatches[j].gameObject);
		}
		
		operationsMission.missionNumber = defMission.defId;
		operationsMission.gameObject.name = operationsMission.missionDef.name;
	}
	
	/// <summary>
	/// Samples positions until one is more than 900 from all missions, giving up after
	/// MAX_SANE_LOOPS + 1 samples; in that case it returns null.
	/// </summary>
	private GameObject GenerateDistantMission(Color color, string missionName)
	{
		GameObject returnObj = null;
		Vector3 newPos = Vector3.zero;
		bool isCloseEnough = false;
		sanityCheckCount = 0;
		
		while(!isCloseEnough)
		{
			newPos.x = Random.Range(0, MAP_SIZE) - (MAP_SIZE / 2.0f);
			newPos.z = Random.Range(0, MAP_SIZE) - (MAP_SIZE / 2.0f);
			isCloseEnough = Vector3IsOverMinDistanceFromList(MAP_SIZE * .45f, newPos, mMissionsRef);
			sanityCheckCount++;
			if(sanityCheckCount > MAX_SANE_LOOPS)
			{
				break;
			}
		}
		if(isCloseEnough)
		{
			returnObj = (GameObject)Instantiate(missionGameObject, newPos, Quaternion.identity);
			
			mMissionsRef.Add(returnObj);
			returnObj.transform.parent = this.gameObject.transform;
			returnObj.name = missionName;
			SetNewMissionColor(color);
		}
		else
		{
			Debug.Break();
		}
		return returnObj;
	}
	
	/// <summary>
	/// Returns false without creating anything if no position meets both distance rules within the
	/// sample limit.
	/// </summary>
	public bool GenerateNewMission()
	{
		Vector3 newPos = Vector3.zero;
		bool isCloseEnough = false;
		sanityCheckCount = 0;
		
		while(!isCloseEnough)
		{
			newPos.x = Random.Range(0, MAP_SIZE) - (MAP_SIZE / 2.0f);
			newPos.z = Random.Range(0, MAP_SIZE) - (MAP_SIZE / 2.0f);
			isCloseEnough = Vector3IsOverMinDistanceFromList(MIN_MISSION_DISTANCE, newPos, mMissionsRef);
			// For example, with the last mission at the origin, (520, 0, 0) passes this check,
			// while (560, 0, 0) does not.
			isCloseEnough = isCloseEnough && Vector3IsUnderMaxDistanceFromGameObject(MAX_NEXT_MISSION_DISTANCE, newPos, lastMission);
			sanityCheckCount++;
			if(sanityCheckCount > MAX_SANE_LOOPS)
			{
				break;
			}
		}
		if(isCloseEnough)
		{

			mMissionsRef.Add((GameObject)Instantiate(missionGameObject, newPos, Quaternion.identity));
			mMissionsRef[mMissionsRef.Count - 1].transform.parent = this.gameObject.transform;
			SetNewMissionColor(new Color(1.0f, 90.0f / 255.0f, 0) * (float)mMissionsRef.Count / 20.0f);

			// The new mission becomes the anchor, so the next mission chains from this one.
			lastMission = mMissionsRef[mMissionsRef.Count - 1];
			regularMissionNumber++;

			return true;
		}

		return false;
	}


	
	void SetNewMissionColor(Color color)
	{
	}
	
	/// <summary>
	/// The check is inclusive, so a distance exactly equal to the threshold fails; an empty list
	/// returns true.
	/// </summary>
	public bool Vector3IsOverMinDistanceFromList(float distance, Vector3 newPos, List<GameObject> list)
	{
		bool returnBool = true;
		
		foreach(GameObject obj in list)
		{
			if (Vector3.Distance(newPos, obj.transform.position) <= distance)
			{
				returnBool = false;
			}
		}
		return returnBool;
	}
	
	/// <summary>
	/// A point at exactly the given distance counts as too close.
	/// </summary>
	public bool Vector3IsOverMinDistanceFromGameObject(float distance, Vector3 newPos, GameObject go)
	{
		bool returnBool = true;
		
		if (Vector3.Distance(newPos, go.transform.position) <= distance)
		{
			returnBool = false;
		}
		return returnBool;
	}
	
	/// <summary>
	/// The check is strict, so a point exactly at the given distance is rejected.
	/// </summary>
	public bool Vector3IsUnderMaxDistanceFromGameObject(float distance, Vector3 newPos, GameObject go)
	{
		bool returnBool = true;
		
		if (Vector3.Distance(newPos, go.transform.position) >= distance)
		{
			returnBool = false;
		}
		return returnBool;
	}
}
