/*
 * Renders an object graph as indented text through reflection. A private instance holds the
 * writer, the current column, the nesting level and the depth limit, and WriteObject recurses
 * through it. Scalars and strings print on one line, and enumerables print each item. Other
 * objects print their public fields and properties as name=value pairs on one line, then descend
 * into reference-typed members while the level is below the depth limit.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;

public class ObjectDumper
{
    private TextWriter writer;
    /// <summary>
    /// Column on the current line, advanced by Write and reset by WriteLine. WriteIndent writes
    /// straight to the writer and does not advance it, so tab stops are counted from after the
    /// indentation.
    /// </summary>
    private int pos;
    private int level;
    private int depth;

    private ObjectDumper(int depth)
    {
        this.depth = depth;
    }

    /// <summary>
    /// Depth 0 prints only the top level: nested objects appear as "{ }" and nested collections as
    /// "...".
    /// </summary>
    public static string Write(object element)
    {
        using (var sw = new StringWriter())
        {
            ObjectDumper.Write(element, 0, sw);
            return sw.ToString();
        }
    }

    public static void Write(object element, int depth, TextWriter log)
    {
        var dumper = new ObjectDumper(depth);
        dumper.writer = log;
        dumper.WriteObject(null, element);
    }

    void Write(string s)
    {
        if (s != null)
        {
            writer.Write(s);
            pos += s.Length;
        }
    }

    void WriteIndent()
    {
        for (int i = 0; i < level; i++) writer.Write("  ");
    }

    void WriteLine()
    {
        writer.WriteLine();
        pos = 0;
    }

    /// <summary>
    /// Writes two spaces, then pads to the next multiple of 8. Column 5 goes to 7 and then 8, while
    /// column 8 goes to 10 and then 16.
    /// </summary>
    void WriteTab()
    {
        Write("  ");
        while (pos % 8 != 0) Write(" ");
    }

    void WriteObject(string prefix, object element)
    {
        if (element == null || element is ValueType || element is string)
        {
            WriteIndent();
            Write(prefix);
            WriteValue(element);
            WriteLine();
        }
        else
        {
            var enumerableElement = element as IEnumerable;
            if (enumerableElement != null)
            {
                foreach (object item in enumerableElement)
                {
                    // A nested collection prints a "..." line, and its items print one level
                    // deeper only while level is below depth. Strings are excluded here because
                    // they are enumerable too.
                    if (item is IEnumerable && !(item is string))
                    {
                        WriteIndent();
                        Write(prefix);
                        Write("...");
                        WriteLine();
                        if (level < depth)
                        {
                            level++;
                            WriteObject(prefix, item);
                            level--;
                        }
                    }
                    else
                    {
                        WriteObject(prefix, item);
                    }
                }
            }
            else
            {
                MemberInfo[] members = element.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance);
                WriteIndent();
                Write(prefix);
                bool propWritten = false;
                foreach (MemberInfo m in members)
                {
                    FieldInfo f = m as FieldInfo;
                    PropertyInfo p = m as PropertyInfo;
                    // Members other than fields and properties, such as methods and events, are
                    // skipped. Reading a property runs its getter.
                    if (f != null || p != null)
                    {
                        if (propWritten)
                        {
                            WriteTab();
                        }
                        else
                        {
                            propWritten = true;
                        }
                        Write(m.Name);
                        Write("=");
                        Type t = f != null ? f.FieldType : p.PropertyType;
                        if (t.IsValueType || t == typeof(string))
                        {
                            WriteValue(f != null ? f.GetValue(element) : p.GetValue(element, null));
                        }
                        else
                        {
                            if (typeof(IEnumerable).IsAssignableFrom(t))
                            {
                                Write("...");
                            }
                            else
                            {
                                Write("{ }");
                            }
                        }
                    }
                }
                if (propWritten) WriteLine();
                // Second pass: each non-null reference-typed member is dumped on its own lines
                // with the prefix "Name: ", one level deeper. Value-typed and string members were
                // already shown above.
                if (level < depth)
                {
                    foreach (MemberInfo m in members)
                    {
                        FieldInfo f = m as FieldInfo;
                        PropertyInfo p = m as PropertyInfo;
                        if (f != null || p != null)
                        {
                            Type t = f != null ? f.FieldType : p.PropertyType;
                            if (!(t.IsValueType || t == typeof(string)))
                            {
                                object value = f != null ? f.GetValue(element) : p.GetValue(element, null);
                                if (value != null)
                                {
                                    level++;
                                    WriteObject(m.Name + ": ", value);
                                    level--;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    void WriteValue(object o)
    {
        if (o == null)
        {
            Write("null");
        }
        else if (o is DateTime)
        {
            Write(((DateTime)o).ToShortDateString());
        }
        else if (o is ValueType || o is string)
        {
            Write(o.ToString());
        }
        else if (o is IEnumerable)
        {
            Write("...");
        }
        else
        {
            Write("{ }");
        }
    }
}
