/*
 * Holds one row of the map object table and turns its delimited text columns into ready-to-use
 * values in the nested Fields struct. Init must run before anything reads Fields. It calls one
 * parser per column, and each parser falls back to fixed defaults when its column is empty. Parsed
 * results go through a static cache keyed by parser and raw text, so a row whose column text
 * repeats copies the values of the first row that parsed it instead of parsing again. GetHeader
 * and GetFormat go the other way: they build the header rows and the tab-separated data rows used
 * when the table is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using UnityEngine;
using static Item;
using static ObstacleAi;

/// <summary>
/// Rows are grouped by GetID, which comes from group and scheme, so many rows can share one group
/// and scheme; id takes no part in grouping.
/// </summary>
public class ConfigMapObjectData : ConfigBase
{
    [Description("ID")]
	public int id;
    [Description("编组")]
	public int group;
    [Description("方案编号")]
	public int scheme;
    [Description("物品id")]
    public int item_id;
    [Description("变换")]
    public string trans;
    [Description("碰撞体")]
	public string box_collider;
    [Description("跳板")]
	public string jump_pad;
    [Description("运动参数 静止0 向前1 向后2 跳动3")]
	public string motion;
    [Description("行为参数 无0 靠左1 靠右2 升3 降4")]
	public string action;
    [Description("动画参数")]
	public string anim;
    [Description("随机位置")]
	public string rnd_x;
    [Description("激活参数")]
	public string active;
    [Description("旋转")]
	public string rotation;
    [Description("实例坐标列表")]
	public string inst_parms;

    /// <summary>
    /// Parsed column values, filled by Init. Because Fields is a struct, a cache hit copies plain
    /// values, but arrays and strings inside it are shared by reference.
    /// </summary>
    public Fields fields;

    
    public ConfigMapObjectData()
    {

    }

    /// <summary>
    /// Combines group and scheme through ConfigMapObjectDataMgr.GetID; for example, group 3 with
    /// scheme 12 gives 3012.
    /// </summary>
    public int GetID()
    {
        return ConfigMapObjectDataMgr.GetID(group, scheme);
    }
    //取得字段列表，一般用于第一次创建文件
	public static string GetHeader()
	{
		// Builds three tab-separated lines through reflection: the field names, then each field's
		// type written as int or string, then its Description text. Only public instance fields of
		// type int or string that carry an attribute are taken, so the Fields member is left out.
		Type t = typeof(ConfigMapObjectData);
		System.Reflection.FieldInfo[] fields = t.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
        // The type row tests except[0] for int and except[1] for string, so the order of these two
        // Add calls matters.
        List<Type> except = new List<Type>();
		except.Add(typeof(int)); 
		except.Add(typeof(string));

		string header = string.Empty;
		for (int i = 0; i < fields.Length; i++)
		{
			if (except.Contains(fields[i].FieldType))
			{
				var att = fields[i].GetCustomAttributes(true);
                if (att.Length > 0) //只取有Description的
                {
				    header += fields[i].Name;
				    if (i != fields.Length - 1)
				    {
					    header += "\t";
				    }
                }
			}
		}
		header += "\n";
		for (int i = 0; i < fields.Length; i++)
		{
			if (except.Contains(fields[i].FieldType))
			{
                var att = fields[i].GetCustomAttributes(true);
                if (att.Length > 0) //只取有Description的
                {
                    if (except[0] == fields[i].FieldType)
                    {
                        header += "int";
                    }
                    else if (except[1] == fields[i].FieldType)
                    {
                        header += "string";
                    }
                    if (i != fields.Length - 1)
                    {
                        header += "\t";
                    }
                }
			}
		}
		header += "\n";
		for (int i = 0; i < fields.Length; i++)
		{
			if (except.Contains(fields[i].FieldType))
			{
                var att = fields[i].GetCustomAttributes(true);
                if (att.Length > 0) //只取有Description的
                {
                    // The first attribute is cast to DescriptionAttribute, so each listed field is
                    // expected to carry only its Description attribute.
                    header += ((DescriptionAttribute)att[0]).Description;
                    if (i != fields.Length - 1)
                    {
                        header += "\t";
                    }
                }
			}
		}
		return header;
	}
    //将字段内容转化为字符串
	public string GetFormat(int index)
	{
		// The index argument replaces id in the first column, so saved rows are renumbered. A
		// non-empty string column is wrapped in double quotes and an empty one becomes an empty
		// cell. Every column, the last included, is followed by a tab. Example: index 7, group 2,
		// scheme 5, item_id 100, trans "1,2,3;;" and the rest empty give 7, 2, 5, 100, then the
		// quoted trans text, then nine empty cells.
		string format=string.Empty;
        format += string.Format("{0}\t",index);
        format += string.Format("{0}\t", group);
        format += string.Format("{0}\t", scheme);
        format += string.Format("{0}\t", item_id);
        format += trans == null || trans.Equals(string.Empty) ? "\t" : string.Format("\"{0}\"\t", trans);
        format += box_collider == null || box_collider.Equals(string.Empty) ? "\t" : string.Format("\"{0}\"\t", box_collider);
        format += jump_pad == null || jump_pad.Equals(string.Empty) ? "\t" : string.Format("\"{0}\"\t", jump_pad);
        format += motion == null || motion.Equals(string.Empty) ? "\t" : string.Format("\"{0}\"\t", motion);
        format += action == null || action.Equals(string.Empty) ? "\t" : string.Format("\"{0}\"\t", action);
        format += anim == null || anim.Equals(string.Empty) ? "\t" : string.Format("\"{0}\"\t", anim);
        format += rnd_x == null || rnd_x.Equals(string.Empty) ? "\t" : string.Format("\"{0}\"\t", rnd_x);
        format += active == null || active.Equals(string.Empty) ? "\t" : string.Format("\"{0}\"\t", active);
        format += rotation == null || rotation.Equals(string.Empty) ? "\t" : string.Format("\"{0}\"\t", rotation);
        format += inst_parms == null || inst_parms.Equals(string.Empty) ? "\t" : string.Format("\"{0}\"\t", inst_parms);
		return format;
	}

    /// <summary>
    /// Static cache shared by every row, the dungeon subclass included. It maps parser plus raw
    /// column text to the first instance that parsed that text. 30000 is only the starting
    /// capacity.
    /// </summary>
    static Dictionary<string, ConfigMapObjectData> fields_caches = new Dictionary<string, ConfigMapObjectData>(30000);
    /// <summary>
    /// Copies the wanted values from the cached row's Fields into this row's Fields; the struct is
    /// passed by ref, so it is not copied on the way in.
    /// </summary>
    delegate void FieldsHandle(ref Fields f);
    /// <summary>
    /// Returns true after copying from an earlier row that had the same text for the same parser.
    /// Otherwise it registers this row as the source for that text and returns false, and the
    /// caller must then parse so that later rows copy filled values. Registration happens before
    /// parsing, so a parse that stops early or throws leaves this row cached with whatever values
    /// it reached.
    /// </summary>
    bool FindOrAddFields(string fieldName, FieldsHandle handle)
    {
        // 存在则从确定实例中取出来赋值
        ConfigMapObjectData inst = null;
        // Each parser passes its own handler, so the handler's method name keeps identical text in
        // two different columns, such as the same string in motion and action, from sharing one
        // entry.
        string key = handle.Method.Name + "\t" + fieldName;
        if (fields_caches.TryGetValue(key, out inst))
        {
            handle(ref inst.fields);
            return true;
        }
        // 不存在则将字段存入
        fields_caches.Add(key, this);
        return false;
    }

    /// <summary>
    /// Each parser writes only its own part of Fields, so the order of these calls does not change
    /// the results.
    /// </summary>
    public void Init()
    {
        ParseTransform();
        ParseBoxCollider();
        ParseJumpPadParms();
        ParseMotion();
        ParseAction();
        ParseAnim();
        ParseActive();
        ParseRotation();
        ParseInstParms();
    }

    /// <summary>
    /// Parses "px,py,pz;rx,ry,rz;sx,sy,sz" into position, Euler angles and scale. All three ';'
    /// parts must exist, but any of them may be empty, and an empty part is skipped. Example:
    /// "1,2,3;0,90,0;2,2,2" gives position (1,2,3), trans_rotation (0,90,0) with trans_rot built by
    /// Quaternion.Euler, and scale (2,2,2).
    /// </summary>
    private void ParseTransform()
    {
        // Empty text gives the identity transform: origin, no rotation, unit scale.
        if (string.IsNullOrEmpty(trans))
        {
            fields.trans_pos = Vector3.zero;
            fields.trans_rot = Quaternion.identity;
            fields.trans_rotation = Vector3.zero;
            fields.trans_scale = Vector3.one;
            return;
        }
        if (FindOrAddFields(trans, delegate(ref Fields f)
            {
                fields.trans_pos = f.trans_pos;
                fields.trans_rotation = f.trans_rotation;
                fields.trans_rot = f.trans_rot;
                fields.trans_scale = f.trans_scale;
            }))
            return;

        string[] arr = trans.Split(new char[] {';'});
        if (!string.IsNullOrEmpty(arr[0]))
        {
            string[] pos = arr[0].Split(new char[] { ',' });
            // InvariantCulture makes '.' the decimal separator whatever the device locale, so
            // "1.5" parses the same everywhere.
            fields.trans_pos.x = float.Parse(pos[0], CultureInfo.InvariantCulture);
            fields.trans_pos.y = float.Parse(pos[1], CultureInfo.InvariantCulture);
            fields.trans_pos.z = float.Parse(pos[2], CultureInfo.InvariantCulture);
        }

        if (!string.IsNullOrEmpty(arr[1]))
        {
            string[] rot = arr[1].Split(new char[] { ',' });
            Vector3 delta = Vector3.zero;
            delta.x = float.Parse(rot[0], CultureInfo.InvariantCulture);
            delta.y = float.Parse(rot[1], CultureInfo.InvariantCulture);
            delta.z = float.Parse(rot[2], CultureInfo.InvariantCulture);
            fields.trans_rotation = delta;
            // Both the raw angles and the quaternion built from them are kept.
            fields.trans_rot = Quaternion.Euler(delta);
        }

        if (!string.IsNullOrEmpty(arr[2]))
        {
            string[] scale = arr[2].Split(new char[] { ',' });
            fields.trans_scale.x = float.Parse(scale[0], CultureInfo.InvariantCulture);
            fields.trans_scale.y = float.Parse(scale[1], CultureInfo.InvariantCulture);
            fields.trans_scale.z = float.Parse(scale[2], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Parses "cx,cy,cz;sx,sy,sz" into collider center and size. Both parts must be present, and
    /// either may be empty. Example: "0,0.5,0;1,1,2" gives center (0,0.5,0) and size (1,1,2).
    /// </summary>
    private void ParseBoxCollider()
    {
        // Empty text gives a unit box at the origin.
        if (string.IsNullOrEmpty(box_collider))
        {
            fields.box_collider_center = Vector3.zero;
            fields.box_collider_size = Vector3.one;
            return;
        }
        if (FindOrAddFields(box_collider, delegate(ref Fields f)
            {
                fields.box_collider_center = f.box_collider_center;
                fields.box_collider_size = f.box_collider_size;
            }))
            return;

        string[] arr = box_collider.Split(new char[] { ';' });
        if (!string.IsNullOrEmpty(arr[0]))
        {
            string[] center = arr[0].Split(new char[] { ',' });
            fields.box_collider_center.x = float.Parse(center[0], CultureInfo.InvariantCulture);
            fields.box_collider_center.y = float.Parse(center[1], CultureInfo.InvariantCulture);
            fields.box_collider_center.z = float.Parse(center[2], CultureInfo.InvariantCulture);
        }

        if (!string.IsNullOrEmpty(arr[1]))
        {
            string[] size = arr[1].Split(new char[] { ',' });
            fields.box_collider_size.x = float.Parse(size[0], CultureInfo.InvariantCulture);
            fields.box_collider_size.y = float.Parse(size[1], CultureInfo.InvariantCulture);
            fields.box_collider_size.z = float.Parse(size[2], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Parses "dx,dy,dz;height;duration" into jump_pad_jpp, and all three parts must be present.
    /// Example: "0,0,10;3;0.8" gives delta (0,0,10), height 3 and duration 0.8.
    /// </summary>
    private void ParseJumpPadParms()
    {
        if (string.IsNullOrEmpty(jump_pad))
        {
            fields.jump_pad_jpp = new JumpPadParms(Vector3.zero, 0, 0);
            return;
        }
        if (FindOrAddFields(jump_pad, delegate(ref Fields f)
            {
                fields.jump_pad_jpp = f.jump_pad_jpp;
            }))
            return;

        string[] arr = jump_pad.Split(new char[] { ';' });
        if (!string.IsNullOrEmpty(arr[0]))
        {
            string[] center = arr[0].Split(new char[] { ',' });
            fields.jump_pad_jpp.delta.x = float.Parse(center[0], CultureInfo.InvariantCulture);
            fields.jump_pad_jpp.delta.y = float.Parse(center[1], CultureInfo.InvariantCulture);
            fields.jump_pad_jpp.delta.z = float.Parse(center[2], CultureInfo.InvariantCulture);
        }

        if (!string.IsNullOrEmpty(arr[1]))
        {
            fields.jump_pad_jpp.height = float.Parse(arr[1], CultureInfo.InvariantCulture);
        }

        if (!string.IsNullOrEmpty(arr[2]))
        {
            fields.jump_pad_jpp.duration = float.Parse(arr[2], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Parses "type;trigger,move,speed". The first part is cast straight to MotionTypes, and the
    /// second needs all three comma values. Example: "1;80,5,15" gives type 1, trigger distance 80,
    /// move distance 5 and speed 15.
    /// </summary>
    private void ParseMotion()
    {
        if (string.IsNullOrEmpty(motion))
        {
            // Empty text means static, trigger distance 100, no movement and speed 20.
            fields.motion_type = MotionTypes.Static;
            fields.motion_trigger_distance = 100f;
            fields.motion_move_distance = 0;
            fields.motion_speed = 20f;
            return;
        }
        if (FindOrAddFields(motion, delegate(ref Fields f)
            {
                fields.motion_type = f.motion_type;
                fields.motion_trigger_distance = f.motion_trigger_distance;
                fields.motion_move_distance = f.motion_move_distance;
                fields.motion_speed = f.motion_speed;
            }))
            return;

        string[] arr = motion.Split(new char[] { ';' });
        if (!string.IsNullOrEmpty(arr[0]))
        {
            int type = int.Parse(arr[0]);
            fields.motion_type = (MotionTypes)type;
        }

        if (!string.IsNullOrEmpty(arr[1]))
        {
            string[] code = arr[1].Split(new char[] { ',' });
            fields.motion_trigger_distance = float.Parse(code[0], CultureInfo.InvariantCulture);
            fields.motion_move_distance = float.Parse(code[1], CultureInfo.InvariantCulture);
            fields.motion_speed = float.Parse(code[2], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Same "type;trigger,move,speed" layout as motion. Example: "2;40,3,10" gives action type 2
    /// with trigger 40, move 3 and speed 10.
    /// </summary>
    private void ParseAction()
    {
        if (string.IsNullOrEmpty(action))
        {
            fields.action_type = ActionTypes.None;
            fields.action_trigger_distance = 40f;
            fields.action_move_distance = 3f;
            fields.action_move_speed = 10f;
            return;
        }
        if (FindOrAddFields(action, delegate(ref Fields f)
            {
                fields.action_type = f.action_type;
                fields.action_trigger_distance = f.action_trigger_distance;
                fields.action_move_distance = f.action_move_distance;
                fields.action_move_speed = f.action_move_speed;
            }))
            return;

        string[] arr = action.Split(new char[] { ';' });
        // Text without a ';' is logged with the row's group-scheme id and left unparsed. Its
        // action values then stay at the struct's zero defaults, not the empty-text defaults, and
        // later rows with the same text copy those same values from the cache.
        if (arr.Length < 2)
        {
            Debug.LogError("ConfigMapObjectData的action字段配置有误，id = " + GetID() + ", action = " + action);
            return;
        }
        if (!string.IsNullOrEmpty(arr[0]))
        {
            int type = int.Parse(arr[0]);
            fields.action_type = (ActionTypes)type;
        }

        if (!string.IsNullOrEmpty(arr[1]))
        {
            string[] code = arr[1].Split(new char[] { ',' });
            fields.action_trigger_distance = float.Parse(code[0], CultureInfo.InvariantCulture);
            fields.action_move_distance = float.Parse(code[1], CultureInfo.InvariantCulture);
            fields.action_move_speed = float.Parse(code[2], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Parses "name;trigger" and keeps the name as text. Example: "open;25" gives anim_name "open"
    /// and trigger distance 25. The ';' must be present even when the distance is empty.
    /// </summary>
    private void ParseAnim()
    {
        if (string.IsNullOrEmpty(anim))
        {
            fields.anim_name = string.Empty;
            fields.anim_trigger_distance = 40f;
            return;
        }
        if (FindOrAddFields(anim, delegate(ref Fields f)
            {
                fields.anim_name = f.anim_name;
                fields.anim_trigger_distance = f.anim_trigger_distance;
            }))
            return;   

        string[] arr = anim.Split(new char[] { ';' });
        if (!string.IsNullOrEmpty(arr[0]))
        {
            fields.anim_name = arr[0];
        }

        if (!string.IsNullOrEmpty(arr[1]))
        {
            fields.anim_trigger_distance = float.Parse(arr[1], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Parses "min;max" distances, which IsActive reads later; both parts must be present. Empty
    /// text sets both to 0, which IsActive treats as no limit.
    /// </summary>
    private void ParseActive()
    {
        if (string.IsNullOrEmpty(active))
        {
            fields.active_distance_min = 0;
            fields.active_distance_max = 0;
            return;
        }
        if (FindOrAddFields(active, delegate(ref Fields f)
            {
                fields.active_distance_min = f.active_distance_min;
                fields.active_distance_max = f.active_distance_max;
            }))
            return;   

        string[] arr = active.Split(new char[] { ';' });
        if (!string.IsNullOrEmpty(arr[0]))
        {
            fields.active_distance_min = float.Parse(arr[0], CultureInfo.InvariantCulture);
        }

        if (!string.IsNullOrEmpty(arr[1]))
        {
            fields.active_distance_max = float.Parse(arr[1], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Returns false when currentDist lies outside the configured window; a bound of 0 or less is
    /// ignored and the bounds themselves count as active. Example: with min 10 and max 50, 5 gives
    /// false, 10 and 30 give true, and 60 gives false. With both at 0, every distance is active.
    /// </summary>
    public bool IsActive(float currentDist)
    {
        if (fields.active_distance_min > 0 && fields.active_distance_min > currentDist ||
            fields.active_distance_max > 0 && fields.active_distance_max < currentDist)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Parses "type;trigger,angles", where the second part needs two comma values. Example:
    /// "1;60,90" gives rotation type 1, trigger distance 60 and angles 90.
    /// </summary>
    private void ParseRotation()
    {
        if (string.IsNullOrEmpty(rotation))
        {
            fields.rotation_type = RotateTypes.None;
            fields.rotation_trigger_distance = 60f;
            fields.rotation_angles = 0;
            return;
        }
        if (FindOrAddFields(rotation, delegate(ref Fields f)
            {
                fields.rotation_type = f.rotation_type;
                fields.rotation_trigger_distance = f.rotation_trigger_distance;
                fields.rotation_angles = f.rotation_angles;
            }))
            return;   

        string[] arr = rotation.Split(new char[] { ';' });
        if (!string.IsNullOrEmpty(arr[0]))
        {
            int type = int.Parse(arr[0]);
            fields.rotation_type = (RotateTypes)type;
        }

        if (!string.IsNullOrEmpty(arr[1]))
        {
            string[] code = arr[1].Split(new char[] { ',' });
            fields.rotation_trigger_distance = float.Parse(code[0], CultureInfo.InvariantCulture);
            fields.rotation_angles = float.Parse(code[1], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Parses a ';'-separated list of "x,y,z" points, one array slot per part. Example:
    /// "0,0,0;5,0,0" gives two points. An empty part, such as the one after a trailing ';', keeps a
    /// zero vector in its slot and is not dropped. Empty text leaves inst_coords null, so readers
    /// must check for null.
    /// </summary>
    private void ParseInstParms()
    {
        if (string.IsNullOrEmpty(inst_parms))
        {
            fields.inst_coords = null;
            return;
        }
        if (FindOrAddFields(inst_parms, delegate(ref Fields f)
            {
                // A cache hit shares the first row's array by reference, so changing one row's
                // coordinates changes every row parsed from the same text.
                fields.inst_coords = f.inst_coords;
            }))
            return;   

        string[] arr = inst_parms.Split(new char[] { ';' });
        if (arr.Length > 0)
        {
            fields.inst_coords = new Vector3[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                if (string.IsNullOrEmpty(arr[i]))
                {
                    continue;
                }
                string[] pos = arr[i].Split(new char[] { ',' });

                fields.inst_coords[i].x = float.Parse(pos[0], CultureInfo.InvariantCulture);
                fields.inst_coords[i].y = float.Parse(pos[1], CultureInfo.InvariantCulture);
                fields.inst_coords[i].z = float.Parse(pos[2], CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// Parsed values grouped by source column; each Parse method writes only its own group.
    /// </summary>
    public struct Fields
    {
        // TRANS
        public Vector3 trans_pos;
        public Vector3 trans_rotation;//原始角度
        public Quaternion trans_rot;
        public Vector3 trans_scale;

        // BOX_COLLIDER
        public Vector3 box_collider_center;
        public Vector3 box_collider_size;

        // JUMP PAD
        public JumpPadParms jump_pad_jpp;

        // MOTION
        public MotionTypes motion_type;
        public float motion_trigger_distance;
        public float motion_move_distance;
        public float motion_speed;

        // ACTION
        public ActionTypes action_type;
        public float action_trigger_distance;
        public float action_move_distance;
        public float action_move_speed;

        // ANIM
        public string anim_name;
        public float anim_trigger_distance;

        // ACTIVE
        public float active_distance_min;
        public float active_distance_max;

        // ROTATION
        public RotateTypes rotation_type;
        public float rotation_trigger_distance;
        public float rotation_angles;

        // INST
        public Vector3[] inst_coords;
    }
}
