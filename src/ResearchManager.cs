/*
 * Loads a technology tree drawn as an XML diagram from a Unity resource, turns it into research
 * topics, requirement links and screen geometry, draws it on a UI canvas, and spends research
 * points to unlock topics. Loading makes two passes over the same diagram cells: the first creates
 * topics, their attribute text, icon boxes and category positions; the second reads arrows,
 * records which topic requires which and computes each arrow's polyline. BuildTechTree then
 * creates line renderers, arrow heads, topic buttons and category buttons from those structures,
 * and switches arrows outside one topic's requirement chain to a hidden material.
 * ActivateTechnology checks requirements and cost against the shared TechnologyManager and writes
 * unlocks and modifier sums into it.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using System.Xml;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResearchManager : MonoBehaviour
{
    // XML file
    private XmlDocument researchDiagram;    // XML DOM
    private XmlReader diagramReader;        // mxGraph XMLReader

    // Technology Manager
    private TechnologyManager techCtrl;

    // Data structures
    // Graph representation Map(key<Tech>, List<NeighbourTech>)
    public Dictionary<int, ResearchElement> researchTopics;
    /// <summary>
    /// Pairs are (target id, source id), meaning the target requires the source, the same order
    /// used for the keys of the edges dictionary; the loader fills and empties it per arrow, so it
    /// is empty once loading ends.
    /// </summary>
    public List<KeyValuePair<int, int>> dependencies;
    // Categories Nodes
    public Button buildingsCat;
    /// <summary>
    /// Each Coord is the top-left corner and each Sizes the width and height of the category
    /// ellipse with the matching label; they stay zero if no ellipse has that label, which would
    /// put its button at (-2500, 2000).
    /// </summary>
    private Vector2 buildingsCoord;
    private Vector2 buildingsSizes;
    public Button militaryCat;
    private Vector2 militaryCoord;
    private Vector2 militarySizes;
    public Button resourcesCat;
    private Vector2 resourcesCoord;
    private Vector2 resourcesSizes;
    public Button regionalCat;
    private Vector2 regionalCoord;
    private Vector2 regionalSizes; 

    // Util data structures
    private Dictionary<KeyValuePair<int, int>, edge> edges;
    /// <summary>
    /// Keyed by topic id like researchTopics, with an entry created for each swimlane cell
    /// alongside its topic; edges is keyed by the same (target, source) pairs as dependencies.
    /// </summary>
    private Dictionary<int, techIcon> techIcons;

    // Research Udi Canvas
    private Canvas techTreeCanvas;
    /// <summary>
    /// Filled by FindAllDependenciesOfTech and read by ShowOnlyInteresting; entries can repeat.
    /// </summary>
    public List<edge> allRequirementsArrows;
    public List<techIcon> allRequirements;

    /// <summary>
    /// Strip Html tags in strings
    /// </summary>
    /// <param name="source">Source string</param>
    /// <returns></returns>
    public static string StripTagsRegex(string source)
    {
        // The lazy pattern removes each tag separately, so "<b>Bow</b> I" gives "Bow I"; a '<'
        // with no later '>' is left in place.
        return System.Text.RegularExpressions.Regex.Replace(source, "<.*?>", string.Empty);
    }

    // Use this for initialization
    void Start()
    {
        // Init list of research nodes
        researchTopics = new Dictionary<int, ResearchElement>();
        // Init edges to connect up 2 tech node together.
        dependencies = new List<KeyValuePair<int, int>>();

        // Get TechnologyManager Ctrl
        techCtrl = GameObject.Find("TechnologyManager").GetComponent<TechnologyManager>();

        // Read technology tree configuration
        LoadXmlTechnologies("TacticalMap/Research/TechTreeOrganized");

        // Produce tech tree
        BuildTechTree();
    }

    /// <summary>
    /// Every Frame Updated Function
    /// </summary>
    void Update() {
        // DEBUG: Activate tech from here
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.A)) {
            // GetKeyDown is true only on the frame the key goes down, so holding left shift and
            // pressing A makes one activation attempt per press for the topic with id 4.
            ActivateTechnology(4);
        }
    }

    /// <summary>
    /// Call to activate / unlock some tech if requirements are filled.
    /// </summary>
    /// <param name="id">id of topic to unlock</param>
    public void ActivateTechnology(int id)
    {
        // The indexer throws KeyNotFoundException for an id the loader did not register. Unlock
        // state lives in TechnologyManager by topic name, not id, so two topics sharing a name
        // count as unlocked together.
        ResearchElement topic = researchTopics[id];
        // Starts true, so a topic with an empty requirement list goes straight to the cost check.
        bool requirementsFilled = true;
        // If no active
        if (!techCtrl.unlockedTopics.Contains(topic.name)) {
            // Check for active requirements:
            foreach (var elem in topic.requirementsIds) {
                // Requirements are also compared by name; the first locked one stops the scan.
                // Each requirement id must itself be a topic key, or this lookup throws.
                if (!techCtrl.unlockedTopics.Contains(researchTopics[elem].name)) {
                    requirementsFilled = false;
                    break;
                }
            }
            if (requirementsFilled) {
                // Equal cost is enough: with 50 points a topic costing 50 unlocks and leaves 0.
                // Every failure branch below only logs, leaving points and unlock lists unchanged.
                if (topic.cost <= techCtrl.researchPoints) {
                    Debug.Log("Activating " + topic.name);
                    // Decrement RecPoints
                    techCtrl.researchPoints -= topic.cost;
                    // Tag as active
                    techCtrl.unlockedTopics.Add(topic.name);

                    // Execute Action associated
                    if (topic.unlockType == 0) {    // 0 : Closed Buildings
                        techCtrl.unlockedBuildings.Add(topic.name);
                    } else if (topic.unlockType == 1) { // 1: Forthering Tower / Unit
                        // Only the text before the first underscore is stored, so a topic named
                        // "Tower_2" adds "Tower"; a name with no underscore is stored whole.
                        techCtrl.unlockedTowers.Add(topic.name.Split('_')[0]);
                    } else { // 2 :  --> Modifier
                        // Any unlockType other than 0 or 1 is treated as a modifier topic, so an
                        // unexpected value still reaches AssignModifiers.
                        AssignModifiers(topic.attributes, id);
                    }                    
                } else {
                    Debug.Log("Not enough research points");
                }
            } else {
                Debug.Log("Missing requirements");
            }
        } else {
            Debug.Log("Already Active");
        }
    }

    /// <summary>
    /// Distribute modifier to appropriate attributes in technologyManager.
    /// </summary>
    /// <param name="attributes"></param>
    private void AssignModifiers(Dictionary<string, int> attributes, int id) {
        // For each attrbute name
        foreach (var tuple in attributes) {
            // Keys must match these lowercase strings exactly, spaces included; a key with no case
            // is skipped without error. Values are added onto TechnologyManager totals, so
            // modifiers from several topics stack: damage 10 and damage 15 on the same weapon add
            // 0.25.
            switch (tuple.Key) {
                #region Attackers Modifiers
                // INCREASE RATE OF FIRE
                case "firerate" :
                    // Distance Attackers
                    if (researchTopics[id].category == 0) {         // BOW
                        // Percent values become fractions, 20 adding 0.2. Weapon keys go to the
                        // bow fields for category 0 and the crossbow fields for category 1; a
                        // topic of another category changes nothing for these keys.
                        techCtrl.bowTotalRateMod += tuple.Value / 100f;
                    } else if (researchTopics[id].category == 1) {  // CROSSBOW
                        techCtrl.crossbowTotalRateMod += tuple.Value / 100f;
                    }
                    // Others
                    break;
                // INCREASE DAMAGE    
                case "damage":
                    // Distance Attackers
                    if (researchTopics[id].category == 0) {         // BOW
                        techCtrl.bowTotalDamageMod += tuple.Value / 100f;
                    } else if (researchTopics[id].category == 1) {  // CROSSBOW
                        techCtrl.crossbowTotalDamageMod += tuple.Value / 100f;
                    }
                    // Others
                    break;
                // INCREASE RANGE
                case "range":
                    if (researchTopics[id].category == 0) {         // BOW
                        techCtrl.bowTotalRangeMod += tuple.Value / 100f;
                    } else if (researchTopics[id].category == 1) {  // CROSSBOW
                        techCtrl.crossbowTotalRangeMod += tuple.Value / 100f;
                    }
                    break;
                // INCREASE BLEEDING
                case "bleeding":
                    if (researchTopics[id].category == 0) {         // BOW
                        techCtrl.bowBleedingVal += tuple.Value / 100f;
                    } else if (researchTopics[id].category == 1) {  // CROSSBOW
                        techCtrl.crossbowBleedingVal += tuple.Value / 100f;
                    }
                    break;
                // INCREASE ARMOR PENETRATION
                case "penetration":
                    if (researchTopics[id].category == 0) {         // BOW
                        techCtrl.bowPenetrationVal += tuple.Value / 100f;
                    } else if (researchTopics[id].category == 1) {  // CROSSBOW
                        techCtrl.crossbowPenetrationVal += tuple.Value / 100f;
                    }
                    break;
                #endregion
                #region CITY / BUILDINGS ATTRIBUTES
                // REDUCE BUILDING TIME
                case "building time":
                    // The value is added as given, so whether a time or cost rises or falls
                    // depends on the sign stored in the diagram; -10 adds -0.1.
                    techCtrl.buildingTime += tuple.Value / 100f;
                    break;
                // REDUCE BUILDING COSTS
                case "building costs":
                    techCtrl.buildingCost += tuple.Value / 100f;
                    break;
                // REDUCE BUILDING GOLD COSTS
                case "building gold":
                    techCtrl.buildingGold += tuple.Value / 100f;
                    break;
                // ADD CARPENTERS
                case "carpenters":
                    // Unlike the other keys this is a count, added without dividing by 100, so 2
                    // adds two to carpentersNumber.
                    techCtrl.carpentersNumber += tuple.Value;
                    break;
                // ADD HEALTH TO CARPENTERS
                case "carpenters health":
                    techCtrl.carpentersHealth += tuple.Value / 100f;
                    break;
                // ADD ARMOR TO CARPENTERS
                case "carpenters armor":
                    techCtrl.carpentersArmor += tuple.Value / 100f;
                    break;
                // ADD SPEED TO CARPENTERS
                case "carpenters speed":
                    techCtrl.carpentersSpeed += tuple.Value / 100f;
                    break;
                case "carpenters respawn":
                    techCtrl.carpentersRespawn += tuple.Value / 100f;
                    break;
                // STONE
                case "stone timer":
                    // Timer and amount keys for stone, wood and iron follow the same
                    // percent-to-fraction rule, each into its own field.
                    techCtrl.stoneTimerMod += tuple.Value / 100f;
                    break;
                case "wood timer":
                    techCtrl.woodTimerMod += tuple.Value / 100f;
                    break;
                case "iron timer":
                    techCtrl.ironTimerMod += tuple.Value / 100f;
                    break;
                case "stone amount":
                    techCtrl.stoneAmountMod += tuple.Value / 100f;
                    break;
                case "wood amount":
                    techCtrl.woodAmountMod += tuple.Value / 100f;
                    break;
                case "iron amount":
                    techCtrl.ironAmountMod += tuple.Value / 100f;
                    break;
                #endregion
            }
        }
    }

	/// <summary>
	/// Read Data File copied from mxGraph XML document
	/// </summary>
	/// <param name="fileName">Resource File relative path</param>
	private void LoadXmlTechnologies(string fileName) {
        // Resources.Load gives null when no text asset exists at the path, and the next lines then
        // fail on res.text. researchTopics must already exist, as Start creates it before calling
        // here, because both passes add to it.
        TextAsset res = Resources.Load(fileName) as TextAsset;
        researchDiagram = new XmlDocument();
        researchDiagram.LoadXml(res.text);

        // Variables to load day
        string name = string.Empty;
        // These locals are declared once for the whole load, so a cell lacking one of the
        // attributes keeps the value read from an earlier cell, in both passes.
        int id = 0;
        int toId = 0;
        int fromId = 0;
        int parentId = 0;
        string value = string.Empty;
        string style = string.Empty;
        float X = 0;
        float Y = 0;
        int width = 0;
        int height = 0;
        int subHeight = 0;

        // Data struct
        this.edges = new Dictionary<KeyValuePair<int, int>, edge>();
        this.techIcons = new Dictionary<int, techIcon>();

        string[] styles;
        int edgeCounter = 0;
        int resCounter = 0;

        // The cells read are the children of the first child of the document's first node. A
        // leading XML declaration or comment would become that first node and shift what is
        // selected.
        XmlNodeList objects = researchDiagram.FirstChild.FirstChild.ChildNodes;    // Select the list of objects <mxObject *> <\mxObject>
        // First pass: topics, attribute boxes and category ellipses. It depends on document order,
        // since an attribute cell looks up its parent topic, which must appear earlier.
        foreach (XmlNode node in objects)
        {
            // Get all attribute nodes
            XmlAttributeCollection attributes = node.Attributes;
            foreach (XmlAttribute attr in attributes)
            {
                // int.TryParse sets id to 0 when the text is not a number, so a cell with id
                // "root" ends with id 0 and its text in name; after a successful parse int.Parse
                // yields the same value again.
                if (attr.Name == "id")
                {
                    // Try to parse
                    if (int.TryParse(attr.Value, out id))
                    {
                        id = int.Parse(attr.Value);
                    }
                    else
                    {
                        name = attr.Value;
                    }
                }
                // Special attribute for mxCell representing an arrow
                if (attr.Name == "target")
                {
                    toId = int.Parse(attr.Value);
                }
                if (attr.Name == "source")
                {
                    fromId = int.Parse(attr.Value);
                }
                if (attr.Name == "value")
                {
                    value = attr.Value;
                }
                if (attr.Name == "parent")
                {
                    parentId = int.Parse(attr.Value);
                }
                if (attr.Name == "style")
                {
                    // Only the part before the first semicolon is kept, so "swimlane;html=1;"
                    // gives "swimlane" and "endArrow=classic;html=1" gives "endArrow=classic";
                    // that prefix decides the cell kind below, and other prefixes are ignored in
                    // this pass.
                    style = attr.Value.Split(';')[0];
                }
            }

            // Is a swinLane, a mxCell<Tech *>
            if (style == "swimlane")
            {
                // Tags are removed before the text becomes the topic name and sprite path, so
                // "<b>Archery</b>" becomes "Archery".
                value = StripTagsRegex(value);
                ResearchElement tec = new ResearchElement(id, value);
                // Adding a second topic with an existing id throws ArgumentException, as does the
                // matching techIcons.Add below.
                researchTopics.Add(id, tec);
                XmlNodeList ParentElement = node.ChildNodes;
                foreach (XmlNode childNode in ParentElement)
                {
                    XmlAttributeCollection swimLaneChildAttributes = childNode.Attributes;
                    foreach (XmlAttribute geometricAttributes in swimLaneChildAttributes)
                    {
                        if (geometricAttributes.Name == "x")
                        {
                            // Positions are rounded to whole units, 12.6 becoming 13; width and
                            // height go through int.Parse and must be integer text, so "80.5"
                            // throws FormatException. Each child's attributes overwrite the
                            // previous child's, so the last one carrying a value wins.
                            X = Mathf.Round(float.Parse(geometricAttributes.Value, CultureInfo.InvariantCulture));
                        }
                        if (geometricAttributes.Name == "y")
                        {
                            Y = Mathf.Round(float.Parse(geometricAttributes.Value, CultureInfo.InvariantCulture));
                        }
                        if (geometricAttributes.Name == "width")
                        {
                            width = int.Parse(geometricAttributes.Value);
                        }
                        if (geometricAttributes.Name == "height")
                        {
                            height = int.Parse(geometricAttributes.Value);
                        }
                    }
                }

                // The sprite is looked up by the stripped topic name under the research folder; a
                // missing sprite gives a null icon.
                Sprite SpriteLoaded = Resources.Load<Sprite>("TacticalMap/Research/" + value);

                // X and Y are the top-left corner in diagram space; BuildTechTree adds half the
                // width and height later to centre the button.
                techIcon tic = new techIcon(X, Y, SpriteLoaded, id, width, height);
                this.techIcons.Add(id, tic);

                // Is an attribute
            }
            else if (style == "whiteSpace=wrap")
            {
                string[] delimeter = new string[] { "<br>", "<div>" };
                // The text is cut at "<br>" and "<div>", dropping empty pieces, so "firerate
                // 10<br>damage 5" gives two attribute strings. Closing tags such as "</div>" are
                // not delimiters and stay inside the pieces.
                string[] attributesCell = value.Split(delimeter, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (var attributeCell in attributesCell)
                {
                    // parentId must name a topic read earlier in this pass, otherwise the indexer
                    // throws KeyNotFoundException.
                    researchTopics[parentId].AddAttribute(attributeCell);
                }
                XmlNodeList ParentElement = node.ChildNodes;
                foreach (XmlNode childNode in ParentElement)
                {
                    XmlAttributeCollection swimLaneChildAttributes = childNode.Attributes;
                    foreach (XmlAttribute geometricAttributes in swimLaneChildAttributes)
                    {
                        if (geometricAttributes.Name == "x")
                        {
                            X = Mathf.Round(float.Parse(geometricAttributes.Value, CultureInfo.InvariantCulture));
                        }
                        if (geometricAttributes.Name == "y")
                        {
                            Y = Mathf.Round(float.Parse(geometricAttributes.Value, CultureInfo.InvariantCulture));
                        }
                        if (geometricAttributes.Name == "height")
                        {
                            subHeight = int.Parse(geometricAttributes.Value);
                        }
                    }
                }
                // The attribute box's position and height are stored on the parent topic's icon; a
                // topic with several such boxes keeps the values of the last one read.
                techIcons[parentId].childX = X;
                techIcons[parentId].childY = Y;
                techIcons[parentId].subHeight = subHeight;
            }
            else if (style == "ellipse")
            {
                XmlNodeList ParentElement = node.ChildNodes;
                foreach (XmlNode childNode in ParentElement)
                {
                    XmlAttributeCollection swimLaneChildAttributes = childNode.Attributes;
                    foreach (XmlAttribute geometricAttributes in swimLaneChildAttributes)
                    {
                        if (geometricAttributes.Name == "x")
                        {
                            X = Mathf.Round(float.Parse(geometricAttributes.Value, CultureInfo.InvariantCulture));
                        }
                        if (geometricAttributes.Name == "y")
                        {
                            Y = Mathf.Round(float.Parse(geometricAttributes.Value, CultureInfo.InvariantCulture));
                        }
                        if (geometricAttributes.Name == "width")
                        {
                            width = int.Parse(geometricAttributes.Value);
                        }
                        if (geometricAttributes.Name == "height")
                        {
                            height = int.Parse(geometricAttributes.Value);
                        }
                    }
                }
                // Only these four labels match, case-sensitive and untagged; any other ellipse
                // text is read and discarded. The stored corner and size later place the category
                // buttons.
                switch (value)
                {
                    case "Building":
                        this.buildingsCoord = new Vector2(X, Y);
                        this.buildingsSizes = new Vector2(width, height);
                        break;
                    case "Military":
                        this.militaryCoord = new Vector2(X, Y);
                        this.militarySizes = new Vector2(width, height);
                        break;
                    case "Resources":
                        this.resourcesCoord = new Vector2(X, Y);
                        this.resourcesSizes = new Vector2(width, height);
                        break;
                    case "Regional":
                        this.regionalCoord = new Vector2(X, Y);
                        this.regionalSizes = new Vector2(width, height);
                        break;
                }
            }
        }
        
        // Get Dependencies:
        foreach (XmlNode node2 in objects)
        {
            // -1 marks a side the arrow's style does not set; these are reset per cell, so entry
            // and exit values do not carry over between arrows the way the shared locals do.
            float entryX = -1;
            float entryY = -1;
            float exitX = -1;
            float exitY = -1;

            // Get all attribute nodes
            XmlAttributeCollection attributes = node2.Attributes;
            foreach (XmlAttribute attr in attributes)
            {
                if (attr.Name == "id")
                {
                    // Try to parse
                    if (int.TryParse(attr.Value, out id))
                    {
                        id = int.Parse(attr.Value);
                    }
                    else
                    {
                        name = attr.Value;
                    }
                }
                // Special attribute for mxCell representing an arrow
                if (attr.Name == "target")
                {
                    toId = int.Parse(attr.Value);
                }
                if (attr.Name == "source")
                {
                    fromId = int.Parse(attr.Value);
                }
                if (attr.Name == "value")
                {
                    value = attr.Value;
                }
                if (attr.Name == "parent")
                {
                    parentId = int.Parse(attr.Value);
                }
                if (attr.Name == "style")
                {
                    style = attr.Value.Split(';')[0];
                }
                if (attr.Name == "style")
                {
                    styles = attr.Value.Split(';');
                    style = styles[0];
                    foreach (string property in styles)
                    {
                        // Each "key=value" style entry is split on '=', so "exitX=1" sets exitX to
                        // 1; entries for other keys, including the "endArrow=classic" prefix, fall
                        // through unmatched.
                        if (property.Split('=')[0] == "entryX")
                        {
                            entryX = float.Parse(property.Split('=')[1], CultureInfo.InvariantCulture);
                        }
                        else if (property.Split('=')[0] == "entryY")
                        {
                            entryY = float.Parse(property.Split('=')[1], CultureInfo.InvariantCulture);
                        }
                        else if (property.Split('=')[0] == "exitX")
                        {
                            exitX = float.Parse(property.Split('=')[1], CultureInfo.InvariantCulture);
                        }
                        else if (property.Split('=')[0] == "exitY")
                        {
                            exitY = float.Parse(property.Split('=')[1], CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            // A cell counts as a dependency arrow when its style starts with endArrow=classic and
            // its two ends differ. Since toId and fromId are shared locals, an arrow missing one
            // end reuses the id from an earlier cell.
            if (style == "endArrow=classic" && toId != fromId)
            {
                if (!techIcons.ContainsKey(fromId))
                {
                    // A source id that is not a topic is moved back by one: source 57 with no icon
                    // becomes 56. Only one step is tried, so if 56 is not a topic either, the
                    // techIcons lookups below throw.
                    fromId--;
                }
                // The pair is ordered (target, source): the target topic requires the source.
                // FindDependenciesEdgesOfTech rebuilds keys in the same order, so changing it here
                // would break those lookups.
                KeyValuePair<int, int> relation = new KeyValuePair<int, int>(toId, fromId);
                edge e = new edge(relation);
                e.target = toId;
                e.source = fromId;
                dependencies.Add(relation);
                XmlNodeList element = node2.ChildNodes;
                foreach (XmlNode node4 in element)
                {
                    // The geometry child adds the start and end vertices, with any waypoints
                    // between them, so a straight arrow gets two.
                    if (node4.Name == "mxGeometry")
                    {
                        float initi = techIcons[fromId].x;
                        float initj = techIcons[fromId].y;
                        float endi = techIcons[toId].x;
                        float endj = techIcons[toId].y;

                        if (exitX != -1)
                        {
                            // The exit point lies on the source box at x plus width times exitX
                            // and y minus height times exitY. Without exit values it is the
                            // horizontal middle at y minus the full height, so a box at (100, 200)
                            // sized 80 by 60 gives (140, 140).
                            initi = techIcons[fromId].x + techIcons[fromId].width * exitX;
                        }
                        else
                        {
                            initi = techIcons[fromId].x + techIcons[fromId].width * 0.5f;
                        }
                        if (exitY != -1)
                        {
                            initj = techIcons[fromId].y - techIcons[fromId].height * exitY;
                        }
                        else
                        {
                            initj = techIcons[fromId].y - techIcons[fromId].height;
                        }
                        float[] tuple2 = new float[2];
                        tuple2[0] = initi;
                        tuple2[1] = initj;
                        e.vertices.Add(tuple2);
                        float y = 0;
                        float x = 0;
                        // Waypoints come from the grandchildren of the geometry element, in
                        // document order. x and y are declared outside these loops, so a point
                        // lacking one of them reuses the previous point's value, or 0 for the
                        // first point.
                        foreach (XmlNode node5 in node4.ChildNodes)
                        {
                            foreach (XmlNode node6 in node5.ChildNodes)
                            {
                                XmlAttributeCollection attrib = node6.Attributes;
                                foreach (XmlAttribute attr in attrib)
                                {
                                    if (attr.Name == "y")
                                    {
                                        y = float.Parse(attr.Value, CultureInfo.InvariantCulture);
                                    }
                                    if (attr.Name == "x")
                                    {
                                        x = float.Parse(attr.Value, CultureInfo.InvariantCulture);
                                    }
                                }
                                float[] tuple = new float[2];
                                tuple[0] = x;
                                tuple[1] = y;
                                e.vertices.Add(tuple);
                            }
                        }
                        if (entryX != -1)
                        {
                            // The entry point uses entryX across the target's width and adds
                            // height times entryY to y; without entry values it is the middle of
                            // the bottom edge, so the same 80 by 60 box at (100, 200) gives (140,
                            // 260).
                            endi = techIcons[toId].x + techIcons[toId].width * entryX;
                        }
                        else
                        {
                            endi = techIcons[toId].x + techIcons[toId].width * 0.5f;
                        }
                        if (entryY != -1)
                        {
                            endj = techIcons[toId].y + techIcons[toId].height * entryY;
                        }
                        else
                        {
                            endj = techIcons[toId].y + techIcons[toId].height;
                        }
                        float[] tuple3 = new float[2];
                        tuple3[0] = endi;
                        tuple3[1] = endj;
                        e.vertices.Add(tuple3);
                    }
                }
                if (e.vertices.Count > 0)
                {
                    // The start vertex is then snapped to the side of the source box facing the
                    // next vertex, 5 units inside that edge. For a box spanning x 100 to 180 at y
                    // 200 with height 60: a next vertex at x 250 gives (175, its y), horizontal;
                    // at x 150 gives (150, 255), vertical; at x 40 gives (105, its y).
                    if (e.vertices[1][0] > techIcons[fromId].x + techIcons[fromId].width)
                    {
                        e.vertices[0][1] = e.vertices[1][1];
                        e.vertices[0][0] = techIcons[fromId].x + techIcons[fromId].width - 5f;
                    }
                    else if (e.vertices[1][0] >= techIcons[fromId].x && e.vertices[1][0] <= techIcons[fromId].x + techIcons[fromId].width)
                    {
                        e.vertices[0][1] = techIcons[fromId].y + techIcons[fromId].height - 5f;
                        e.vertices[0][0] = e.vertices[1][0];
                    }
                    else
                    {
                        e.vertices[0][1] = e.vertices[1][1];
                        e.vertices[0][0] = techIcons[fromId].x + 5;
                    }
                }
                // A second arrow between the same target and source throws ArgumentException,
                // because the pair is the dictionary key.
                edges.Add(relation, e);
                edgeCounter++;
            }

            // AddDependencies at Researchtopics
            foreach (var tuple in dependencies)
            {
                // This loop sits inside the per-cell loop, so the list holds at most the arrow
                // just read; its target id must already be a topic or the lookup throws.
                researchTopics[tuple.Key].AddDependency(tuple.Value);
            }
            // Clearing after each cell keeps a relation from being added to a topic twice, and
            // leaves the public list empty when loading finishes.
            dependencies.Clear();
            dependencies.TrimExcess();
        }
    }

    /// <summary>
    /// Produce a visual representation of data structures
    /// </summary>
	public void BuildTechTree() {
        // Get Research Canvas instance
        this.techTreeCanvas = GameObject.Find("TechTreeCanvas").GetComponent<Canvas>();

        // Tech tree enties as childs of this GameObject, makes it easier to relocate
        GameObject techTreeStruct = new GameObject("TechTreeStruct");
        // Only line renderers and arrow heads are parented to this holder; topic and category
        // buttons below go straight onto the canvas, so moving the holder moves the arrows alone.
        techTreeStruct.AddComponent<RectTransform>();

        // Set parent as the canvas
        techTreeStruct.GetComponent<RectTransform>().SetParent(this.techTreeCanvas.GetComponent<RectTransform>());

        // Prefabs to Use
        GameObject TreeBranch = Resources.Load<GameObject>("TacticalMap/Research/TreeBranch");
        GameObject VertexMarker = Resources.Load<GameObject>("TacticalMap/Research/VertexMarker");

        // Tech Tree is in positive XY, but Unity U has negative X and negative Y, so this compensate
        float xOffset = 2500;
        // A diagram point (x, y) maps to (x - 2500, -y + 2000): y is negated, then the negative
        // offset is subtracted. For example (2600, 1900) becomes (100, 100).
        float yOffset = -2000;

        #region Tech Tree Display Painting
        // Draw Arrow to show dependencies
        foreach (edge e in edges.Values)
        {
            // Each pair of consecutive vertices gets one LineRenderer and the last vertex gets the
            // arrow head, so an edge with n vertices yields n - 1 lines and one arrow.
            for (int i = 0; i < e.vertices.Count; i++)
            { 
                // If it is not the last arrow, don't need to print a arrow for each direction (better looks)
                if (i < e.vertices.Count - 1)
                {
                    Vector2 v1 = new Vector2(e.vertices[i][0] - xOffset, -e.vertices[i][1] - yOffset);
                    Vector2 v2 = new Vector2(e.vertices[i + 1][0] - xOffset, -e.vertices[i + 1][1] - yOffset);
                    float angle = Mathf.Atan2(e.vertices[i + 1][1] - e.vertices[i][1], e.vertices[i + 1][0] - e.vertices[i][0]) * Mathf.Rad2Deg;
                    float dist = (v1 - v2).magnitude;
                    GameObject VertexLine = new GameObject("Line");
                    RectTransform VertexLineRt = VertexLine.AddComponent<RectTransform>();
                    LineRenderer VertexLineR = VertexLine.AddComponent<LineRenderer>();
                    // Width and material are set on each segment, and the renderer is kept on the
                    // edge so ShowOnlyInteresting can restyle it later.
                    VertexLineR.SetWidth(10, 10);
                    VertexLineR.material = Resources.Load<Material>("TacticalMap/Research/LineMaterial");

                    VertexLineR.SetPosition(0, v1);
                    VertexLineR.SetPosition(1, v2);
                    VertexLineRt.SetParent(techTreeStruct.GetComponent<RectTransform>());
                    e.lines.Add(VertexLineR);
                }
                else
                {
                    Vector2 v = new Vector2(e.vertices[i][0] - xOffset, -e.vertices[i][1] - yOffset);
                    // Here the x difference is passed first, so the angle is measured from the
                    // diagram's y axis toward x: a last segment going down in the diagram (dx 0,
                    // dy 50) gives 0 and a rotation of 270; one going right (dx 50, dy 0) gives 90
                    // and a rotation of 360.
                    float angle = Mathf.Atan2(e.vertices[i][0] - e.vertices[i - 1][0], e.vertices[i][1] - e.vertices[i - 1][1]) * Mathf.Rad2Deg;
                    GameObject Arrow = Resources.Load<GameObject>("TacticalMap/Research/Arrow");
                    GameObject arr = GameObject.Instantiate(Arrow);
                    arr.GetComponent<RectTransform>().SetParent(techTreeStruct.GetComponent<RectTransform>());
                    arr.transform.localPosition = v;
                    arr.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(angle + 270, new Vector3(0, 0, 1));
                    e.arrow = arr;
                }
            }
        }

        foreach (techIcon tic in this.techIcons.Values)
        {
            // Normal Icon
            GameObject techbutton = Resources.Load<GameObject>("TacticalMap/Research/TechButton");
            GameObject technologyElement = GameObject.Instantiate(techbutton);
            technologyElement.GetComponent<Image>().sprite = tic.icon;
            technologyElement.GetComponent<RectTransform>().SetParent(this.techTreeCanvas.GetComponent<RectTransform>());
            // The button is centred on its box: a topic at (2600, 1900) sized 80 by 60 lands at
            // (140, 70) with sizeDelta 80 by 60, and its GameObject is named by the topic id.
            technologyElement.transform.localPosition = new Vector2(tic.x + tic.width / 2f - xOffset, -tic.y - tic.height / 2f - yOffset);
            technologyElement.GetComponent<RectTransform>().sizeDelta = new Vector2(tic.width, tic.height);
            technologyElement.name = tic.iconId.ToString();

            // IconHelper events are better
            EventTrigger trigger = technologyElement.gameObject.GetComponent<EventTrigger>();
            // The TechButton prefab must carry an EventTrigger, since GetComponent returns null
            // without one and registration then fails. AddPointerEnterTrigger wires the
            // two-argument OnPointerEnter with this button's GameObject.
            AddPointerEnterTrigger(trigger, OnPointerEnter, EventTriggerType.PointerEnter);
            // OnPointerExit takes no parameters, so this call binds to the AddEventTrigger
            // overload taking a plain UnityAction.
            AddEventTrigger(trigger, OnPointerExit, EventTriggerType.PointerExit);
        }

        // Military
        GameObject militarybutton = Resources.Load<GameObject>("TacticalMap/Research/CategoryButton");
        GameObject MilitaryCategory = GameObject.Instantiate(militarybutton);
        this.militaryCat = MilitaryCategory.GetComponent<Button>();
        this.militaryCat.image.sprite = Resources.Load<Sprite>("TacticalMap/Research/Military");
        MilitaryCategory.GetComponent<RectTransform>().SetParent(this.techTreeCanvas.GetComponent<RectTransform>());
        MilitaryCategory.transform.localPosition = new Vector2(this.militaryCoord.x + this.militarySizes.x / 2 - xOffset, -this.militaryCoord.y - this.militarySizes.y / 2 - yOffset);
        // The position uses the ellipse's own size but the button gets twice that size, so a 100
        // by 100 ellipse at (2600, 1900) becomes a 200 by 200 button centred at (150, 50).
        MilitaryCategory.GetComponent<RectTransform>().sizeDelta = new Vector2(this.militarySizes.x * 2, this.militarySizes.y * 2);
        EventTrigger trigger1 = MilitaryCategory.gameObject.GetComponent<EventTrigger>();
        AddPointerEnterTrigger(trigger1, OnPointerEnter, EventTriggerType.PointerEnter);
        AddEventTrigger(trigger1, OnPointerExit, EventTriggerType.PointerExit);
        MilitaryCategory.name = "Military";

        // Buildings
        GameObject buildingsbutton = Resources.Load<GameObject>("TacticalMap/Research/CategoryButton");
        GameObject BuildingsCategory = GameObject.Instantiate(buildingsbutton);
        this.buildingsCat = BuildingsCategory.GetComponent<Button>();
        this.buildingsCat.image.sprite = Resources.Load<Sprite>("TacticalMap/Research/Building");
        BuildingsCategory.GetComponent<RectTransform>().SetParent(this.techTreeCanvas.GetComponent<RectTransform>());
        BuildingsCategory.transform.localPosition = new Vector2(this.buildingsCoord.x + this.buildingsSizes.x / 2 - xOffset, -this.buildingsCoord.y - this.buildingsSizes.y / 2 - yOffset);
        BuildingsCategory.GetComponent<RectTransform>().sizeDelta = new Vector2(this.buildingsSizes.x * 2, this.buildingsSizes.y * 2);
        EventTrigger trigger2 = BuildingsCategory.gameObject.GetComponent<EventTrigger>();
        AddPointerEnterTrigger(trigger2, OnPointerEnter, EventTriggerType.PointerEnter);
        AddEventTrigger(trigger2, OnPointerExit, EventTriggerType.PointerExit);
        BuildingsCategory.name = "Building";

        // Resources
        GameObject resourcesbutton = Resources.Load<GameObject>("TacticalMap/Research/CategoryButton");
        GameObject ResourcesCategory = GameObject.Instantiate(resourcesbutton);
        this.resourcesCat = ResourcesCategory.GetComponent<Button>();
        this.resourcesCat.image.sprite = Resources.Load<Sprite>("TacticalMap/Research/Resources");
        ResourcesCategory.GetComponent<RectTransform>().SetParent(this.techTreeCanvas.GetComponent<RectTransform>());
        ResourcesCategory.transform.localPosition = new Vector2(this.resourcesCoord.x + this.resourcesSizes.x / 2 - xOffset, -this.resourcesCoord.y - this.resourcesSizes.y / 2 - yOffset);
        ResourcesCategory.GetComponent<RectTransform>().sizeDelta = new Vector2(this.resourcesSizes.x * 2, this.resourcesSizes.y * 2);
        EventTrigger trigger3 = ResourcesCategory.gameObject.GetComponent<EventTrigger>();
        AddPointerEnterTrigger(trigger3, OnPointerEnter, EventTriggerType.PointerEnter);
        AddEventTrigger(trigger3, OnPointerExit, EventTriggerType.PointerExit);
        ResourcesCategory.name = "Building";

#endregion
        // The lists are created here because FindAllDependenciesOfTech only appends to them.
        allRequirementsArrows = new List<edge>();
        allRequirements = new List<techIcon>();
        // The requirement chain of topic 127 is collected and left visible; that id must exist in
        // both researchTopics and techIcons, or the lookups throw.
        FindAllDependenciesOfTech(127);
        ShowOnlyInteresting();
        
    }

    /// <summary>
    /// Find dependencies of a specific tech, as edges can be painted on Research Udi
    /// </summary>
    /// <param name="tech">Tech id</param>
    /// <returns></returns>
    public List<edge> FindDependenciesEdgesOfTech(int tech) {
        List<edge> traversedEdges = new List<edge>();
        // Requirement ids recorded at load were added from the same (target, source) pair used as
        // the edge key, so building the key as (tech, dependency) finds that arrow's edge.
        foreach (int dependency in researchTopics[tech].requirementsIds) {
            KeyValuePair<int, int> link = new KeyValuePair<int, int>(tech, dependency);
            traversedEdges.Add(edges[link]);
        }
        return traversedEdges;
    }

    /// <summary>
    /// Find all needed dependencies starting from a selected tech as edges, as can be painted on research udi
    /// </summary>
    /// <param name="tech"></param>
    public void FindAllDependenciesOfTech(int tech) {
        // Depth-first search with no visited set: a topic reached through two paths is expanded
        // twice and its edges appear twice, and a cycle of requirements would recurse until the
        // stack overflows. Repeats do not affect the Contains checks in ShowOnlyInteresting.
        allRequirementsArrows.AddRange(FindDependenciesEdgesOfTech(tech));
        allRequirements.Add(techIcons[tech]);
        foreach (var node in researchTopics[tech].requirementsIds) {
            if (researchTopics[tech].requirementsIds.Count != 0) {
                FindAllDependenciesOfTech(node);
                // The requirement's icon was already added at the start of its own call, so it is
                // added again here; for topic 10 requiring 7 and 7 requiring 3, the icon order is
                // 10, 7, 3, 3, 7.
                allRequirements.Add(techIcons[node]);
            }
        }
    }

    /// <summary>
    /// Change color of requirements of a technology
    /// </summary>
    public void ShowOnlyInteresting() {
        // Change vertex color from all edges
        foreach (edge edg in edges.Values) {
            // Contains compares edge objects by reference, which matches because
            // allRequirementsArrows holds the same instances stored in edges. This method only
            // hides, so edges hidden by an earlier call stay hidden.
            if (!allRequirementsArrows.Contains(edg)) {
                foreach (LineRenderer lineRenderer in edg.lines) {
                    lineRenderer.material = Resources.Load<Material>("TacticalMap/Research/LineMaterialHidden");
                }
                // Every edge has an arrow, as its geometry gives it at least two vertices.
                edg.arrow.GetComponent<Image>().enabled = false;
            }
        }
        foreach (techIcon tic in this.techIcons.Values) {
            if (!allRequirements.Contains(tic)) {
                continue;
            }
        }
    }

    /// <summary>
    /// Cursor stops on tech button
    /// </summary>
    /// <param name="dataObject"></param>
    private void OnPointerEnter(BaseEventData dataObject) {
        
    }

    /// <summary>
    /// Cursor stops on tech button
    /// </summary>
    /// <param name="dataObject"></param>
    private void OnPointerEnter(BaseEventData dataObject, GameObject hovered)
    {

    }

    /// <summary>
    /// Cursor don't stop on tech button anymore
    /// </summary>
    private void OnPointerExit() {
       
    }

    /// <summary>
    /// Helper functions to add nice event to Event Triggers
    /// Check Better Help - ICON in Radial Menu
    /// </summary>
    /// <param name="evTrig"></param>
    /// <param name="action"></param>
    /// <param name="triggerType"></param>
    private void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        // The listener passes the event data on unchanged; entries are appended, so two calls for
        // one event type give two entries that both fire.
        trigger.AddListener((eventData) => action(eventData));
        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigger, eventID = triggerType };
        evTrig.delegates.Add(entry);
    }

    /// <summary>
    /// Helper functions to add nice event to Event Triggers
    /// </summary>
    /// <param name="evTrig"></param>
    /// <param name="action"></param>
    /// <param name="triggerType"></param>
    private void AddPointerEnterTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        // The registered callback calls the two-argument OnPointerEnter with the GameObject that
        // owns the trigger; a second entry of triggerType, with an event that has no listener, is
        // appended after it.
        AddEventTrigger(evTrig, (d) => OnPointerEnter(d, evTrig.gameObject), EventTriggerType.PointerEnter);
        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigger, eventID = triggerType };
        evTrig.delegates.Add(entry);
    }

    /// <summary>
    /// Helper functions to add nice event to Event Triggers
    /// </summary>
    /// <param name="evTrig"></param>
    /// <param name="action"></param>
    /// <param name="triggerType"></param>
    private void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        // The event data is dropped so that a parameterless handler such as OnPointerExit can be
        // attached to an event that supplies data.
        trigger.AddListener((eventData) => action());
        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigger, eventID = triggerType };
        evTrig.delegates.Add(entry);
    }

    /// <summary>
    /// One dependency arrow: edgeId holds the (target, source) pair it is stored under, vertices
    /// its polyline in diagram coordinates from the source box through any waypoints to the target
    /// box, and the remaining fields the scene objects drawn for it.
    /// </summary>
    public class edge
    {
        public float exitX;
        public float exitY;
        public float entryX;
        public float entryY;

        public KeyValuePair<int, int> edgeId;
        public List<float[]> vertices;

        /// <summary>
        /// Filled by BuildTechTree with one renderer per segment; ShowOnlyInteresting swaps their
        /// material.
        /// </summary>
        public List<LineRenderer> lines;

        public int category;

        /// <summary>
        /// The arrow head instantiated at the last vertex; null until BuildTechTree runs.
        /// </summary>
        public GameObject arrow;

        public int source;
        public int target;

        public edge(KeyValuePair<int, int> id)
        {
            this.exitX = 0.5f;
            this.exitY = 1f;
            this.entryX = 0.5f;
            this.entryY = 1f;

            this.edgeId = id;
            this.vertices = new List<float[]>();

            this.lines = new List<LineRenderer>();

            this.category = -1;

            // -1 until the loader sets them to the arrow's source and target topic ids.
            this.source = -1;
            this.target = -1;

            this.arrow = null;
        }
    }

    /// <summary>
    /// Layout of one topic box in diagram space, stored in techIcons under the topic id: x and y
    /// are its top-left corner, and the child fields hold the position and height of its attribute
    /// box, staying 0 when it has none.
    /// </summary>
    public class techIcon
    {
        public float x;

        public float y;

        public Sprite icon;

        /// <summary>
        /// Equal to the topic id; BuildTechTree uses it as the button's GameObject name.
        /// </summary>
        public int iconId;

        public int width;

        public int height;

        public int subHeight;

        public float childX;

        public float childY;

        public techIcon(float x , float y , Sprite icon , int id , int w , int h)
        {
            this.x = x;
            this.y = y;
            this.icon = icon;
            this.iconId = id;
            this.width = w;
            this.height = h;
            this.subHeight = 0;
            this.childX = 0;
            this.childY = 0;
        }
    }
}
