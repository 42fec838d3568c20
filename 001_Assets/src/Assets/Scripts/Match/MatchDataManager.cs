/*
 * Caches parsed match XML documents by def id and a map region rectangle per match file name.
 * LoadAll runs once until UnloadAll, reads each match def's text asset from Resources, and takes
 * the region from the first Region element two levels below the document, or a 750 by 750
 * rectangle at the origin when there is none. GetRegionDef reduces its argument to a bare file
 * name before lookup, so it finds only matches LoadAll loaded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public class MatchDataManager : Singleton<MatchDataManager>
{
    private const string matchesPath = "Assets/Matches/Resources/";

    public Dictionary<int, XDocument> parsedMatches = new Dictionary<int, XDocument>();
    public Dictionary<string, SerializedRect> regionDefs = new Dictionary<string, SerializedRect>();
    private bool isInitialized;

    // get the w/h of the map region for a match
    public SerializedRect GetRegionDef(string matchId)
    {
        // Example: "Levels/m1.xml" looks up "m1"; an unloaded match throws KeyNotFoundException.
        return regionDefs[System.IO.Path.GetFileNameWithoutExtension(matchId)];
    }

    // load every match and parse its region
    public void LoadAll()
    {
        if (isInitialized)
        {
            return;
        }

        isInitialized = true;

        List<DefMatch> matchDefs = Singleton<DefDataManager>.Instance.GetMatchDefs();
        for (int i = 0; i < matchDefs.Count; i++)
        {
            DefMatch match = matchDefs[i];

            // cache the match
            if (Load(match.fileNameNoExtension, match.defId))
            {
                // load the region from the match file
                SerializedRect region = null;
                XElement regionXml = null;
                // Load returned true, so this key exists in the cache.
                if (parsedMatches[match.defId] != null)
                {
                    //then find the region element
                    regionXml = parsedMatches[match.defId].Elements().Elements("Region").FirstOrDefault();
                }
                if (regionXml != null)
                {
                    region = CameraRegion.GetSerializableRect(regionXml);
                }
                else
                {
                    region = new SerializedRect(0.0f, 0.0f, 750.0f, 750.0f);
                }
                // Add throws if two match defs share a file name.
                regionDefs.Add(match.fileNameNoExtension, region);
            }
        }
    }

    public void UnloadAll()
    {
        regionDefs.Clear();
        parsedMatches.Clear();
        isInitialized = false;
    }

    private bool Load(string fileName, int matchId)
    {
        // Returns false when the resource is missing or not a TextAsset; such matches get no
        // region entry.
        TextAsset textAsset = Resources.Load(fileName) as TextAsset;
        if (textAsset != null)
        {
            XDocument xDoc = XDocument.Parse(textAsset.text);

            // A duplicate id keeps the first parsed document and discards the new one.
            if (parsedMatches.ContainsKey(matchId))
            {
            }
            else
            {
                parsedMatches.Add(matchId, xDoc);
            }

            return true;
        }

        return false;
    }
}
