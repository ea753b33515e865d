/*
 * Receives drawing entities from another process over a named pipe and hands them to a drawing
 * object reached only through reflection. Start stores that object and two callbacks and starts a
 * background thread which, per client, reads one serialized string, parses it as XML and builds a
 * VEntity object for each Line, Polyline or Text child, using types from the drawing object's
 * assembly. StartReceive runs before a batch is added and EndReceive after, both on that thread.
 * Errors while receiving or building are swallowed and the next client is awaited, but text that
 * is not XML ends the thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Pipes;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

#pragma warning disable 612,618
#pragma warning disable 0219
#pragma warning disable 1591
#pragma warning disable 1572
#pragma warning disable 1573
namespace Seltetix
{
    public static class ReceiveCAD
    {
        /// <summary>
        /// Its runtime type supplies both the AddEntityS method and the assembly holding the entity
        /// types.
        /// </summary>
        static object snowDraw;
        public static Action StartReceive, EndReceive;
        /// <summary>
        /// With a null drawing object the callbacks are stored but no thread starts; the background
        /// flag keeps the thread from holding the process open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Start(object snowdraw, Action start, Action end)
        {
            snowDraw = snowdraw;
            StartReceive = start;
            EndReceive = end;
            if (snowDraw == null) return;
            new Thread(SuoTu) { IsBackground = true }.Start();
        }
        /// <summary>
        /// Each pass opens a new inbound pipe server, allowing up to three instances of the name,
        /// waits for one client and reads a single object; only a string payload is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SuoTu()
        {
            if (snowDraw == null) return;
            while (true)
            {
                try
                {
                    using (NamedPipeServerStream pipeServer = new NamedPipeServerStream("1004@3@温馨工作室", PipeDirection.In, 3))
                    {
                        pipeServer.WaitForConnection();
                        var formatter = new BinaryFormatter();
                        formatter.Binder = new StringOnlyBinder();
                        var data = formatter.Deserialize(pipeServer);
                        if (data is string)
                        {
                            string v = (string)data;
                            var node = XmlNode(v);
                            // Malformed XML leaves the loop, so no later client is served.
                            if (node == null) break;
                            AddEntityS(node);
                        }
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Throws for every type the formatter asks it to resolve, so such payloads fail and
        /// SuoTu's catch drops them.
        /// </summary>
        sealed class StringOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                throw new SerializationException("Unexpected type: " + typeName);
            }
        }
        /// <summary>
        /// Returns the document's first child, which is the root element only when nothing such as
        /// an XML declaration precedes it; malformed text gives null. A null XmlResolver keeps
        /// external resources named in the text from being fetched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static XmlNode XmlNode(string v)
        {
            try
            {
                XmlDocument dom = new XmlDocument();
                dom.XmlResolver = null;
                dom.LoadXml(v);
                if (!dom.HasChildNodes) return null;
                return dom.ChildNodes[0];
            }
            catch { return null; }
        }
        /// <summary>
        /// Builds every entity before adding any, so a build failure drops the whole message;
        /// unknown element names are skipped, and with no entity neither callback runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void AddEntityS(XmlNode Node)
        {
            if (!Node.HasChildNodes) return;
            List<object> list = new List<object>();
            var nodes = Node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                Application.DoEvents();
                var en = GetEntity(nodes[i]);
                if (en != null) list.Add(en);
            }
            if (list.Count == 0) return;

            if (StartReceive != null) StartReceive();

            foreach (var en in list)
            {
                AddEntity(en);
            }

            if (EndReceive != null) EndReceive();
        }
        /// <summary>
        /// Calls the public AddEntityS of the drawing object's runtime type by name, once per
        /// entity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void AddEntity(object e)
        {
            var t = snowDraw.GetType();
            var m = t.GetMethod("AddEntityS");
            m.Invoke(snowDraw, new object[] { e });
        }
        /// <summary>
        /// Element names are matched case-sensitively; any other name gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object GetEntity(XmlNode Node)
        {
            string name = Node.Name;

            switch (name)
            {
                case "Line":
                    return NewLine(Node);
                case "Polyline":
                    return NewPolyline(Node);
                case "Text":
                    return NewText(Node);
            }
            return null;
        }
        /// <summary>
        /// VEntity types are looked up in the drawing object's assembly, ignoring case. SP and EP
        /// must each give at least three numbers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object NewLine(XmlNode Node)
        {
            var t = snowDraw.GetType().Assembly.GetType("VEntity.Line", false, true);

            var p2 = new object[2];
            p2[0] = NewPoint3d(AttrVal<string>(Node, "SP"));
            p2[1] = NewPoint3d(AttrVal<string>(Node, "EP"));
            var o = Activator.CreateInstance(t, p2);

            SetColor(o, t, Node);
            SetLayer(o, t, Node);

            return o;
        }
        /// <summary>
        /// A missing Bulge reads as 0 and a missing Fa1 as false; the constructor is chosen by
        /// exact parameter types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object NewPolyline(XmlNode Node)
        {
            var t = snowDraw.GetType().Assembly.GetType("VEntity.Polyline", false, true);

            double[] vs = EString.StrToArr<double>(AttrVal<string>(Node, "XY"));
            double Bulge = AttrVal<double>(Node, "Bulge");
            bool Fa1 = AttrVal<bool>(Node, "Fa1");

            object[] Param = new object[] { vs, Bulge, Fa1 };
            Type[] ParamTypes = new Type[] { typeof(double[]), typeof(double), typeof(bool) };
            var constructor = t.GetConstructor(ParamTypes);
            var o = constructor.Invoke(Param);
            SetColor(o, t, Node);
            SetLayer(o, t, Node);

            return o;
        }
        /// <summary>
        /// The position takes the first two XY numbers with z 0; ADir is truncated to an int, so
        /// 1.9 becomes 1, and the fourth argument is always 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object NewText(XmlNode Node)
        {
            var t = snowDraw.GetType().Assembly.GetType("VEntity.Text", false, true);
            var tpoint = snowDraw.GetType().Assembly.GetType("VEntity.IPoint", false, true);
            string txt = AttrVal<string>(Node, "Text");
            var xy = EString.StrToArr<double>(AttrVal<string>(Node, "XY"));
            object point = NewPoint3d(xy[0], xy[1], 0);
            int ADir = (int)AttrVal<double>(Node, "ADir");
            double Height = AttrVal<double>(Node, "Height");
            double Widthdale = AttrVal<double>(Node, "Widthdale");

            object[] Param = new object[] { point, txt, ADir, 0, Height, Widthdale };
            Type[] ParamTypes = new Type[] { tpoint, typeof(string), typeof(double), typeof(int), typeof(double), typeof(double) };
            var constructor = t.GetConstructor(ParamTypes);
            var o = constructor.Invoke(Param);

            SetColor(o, t, Node);
            SetLayer(o, t, Node);

            return o;
        }

        /// <summary>
        /// C must give at least three integers, used as red, green and blue; Color.FromArgb throws
        /// on values outside 0 to 255.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SetColor(object en, Type t, XmlNode Node)
        {
            var C = EString.StrToArr<int>(AttrVal<string>(Node, "C"));
            Color c = Color.FromArgb(C[0], C[1], C[2]);
            var C1 = t.GetField("Color");
            C1.SetValue(en, c);
        }
        /// <summary>
        /// A missing or blank Layer attribute writes null to the Layer field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SetLayer(object en, Type t, XmlNode Node)
        {
            string L = AttrVal<string>(Node, "Layer");
            var C1 = t.GetField("Layer");
            C1.SetValue(en, L);
        }
        /// <summary>
        /// A null node, missing attribute or blank text gives default(T), such as 0, false or null;
        /// other text goes through the type's TypeDescriptor converter, which throws on text it
        /// cannot parse, and that exception reaches SuoTu's catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static T AttrVal<T>(XmlNode Node, string N)
        {
            if (Node == null) return default(T);
            var Att = Node.Attributes[N];
            if (Att == null) return default(T);
            var txt = Att.Value;
            if (txt.Trim() == "") return default(T);

            return (T)(System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(txt));
        }
        /// <summary>
        /// v must give at least three numbers, used as x, y and z.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object NewPoint3d(string v)
        {
            double[] vs = EString.StrToArr<double>(v);
            var t = snowDraw.GetType().Assembly.GetType("VEntity.IPoint", false, true);
            Type[] ParamTypes = new Type[] { typeof(double), typeof(double), typeof(double) };
            var constructor = t.GetConstructor(ParamTypes);
            object[] Param = new object[] { vs[0], vs[1], vs[2] };

            return constructor.Invoke(Param);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object NewPoint3d(double x, double y, double z)
        {
            var t = snowDraw.GetType().Assembly.GetType("VEntity.IPoint", false, true);
            Type[] ParamTypes = new Type[] { typeof(double), typeof(double), typeof(double) };
            var constructor = t.GetConstructor(ParamTypes);
            object[] Param = new object[] { x, y, z };
            return constructor.Invoke(Param);
        }
        /// <summary>
        /// The same for VEntity.IPoint2, from two numbers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object NewPoint2d(string v)
        {
            double[] vs = EString.StrToArr<double>(v);
            var t = snowDraw.GetType().Assembly.GetType("VEntity.IPoint2", false, true);
            Type[] ParamTypes = new Type[] { typeof(double), typeof(double) };
            var constructor = t.GetConstructor(ParamTypes);
            object[] Param = new object[] { vs[0], vs[1] };

            return constructor.Invoke(Param);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object NewPoint2d(double x, double y)
        {
            var t = snowDraw.GetType().Assembly.GetType("VEntity.IPoint2", false, true);
            Type[] ParamTypes = new Type[] { typeof(double), typeof(double) };
            var constructor = t.GetConstructor(ParamTypes);
            object[] Param = new object[] { x, y };
            return constructor.Invoke(Param);
        }
    }
}
