// Stand-in for the obfuscator's generated string class, which is not in the source.
// It holds none of the program's strings: each method returns the value that bq.txt
// beside the running program gives for its name (name=value lines), or its own name.
using System;
using System.Collections.Generic;
using System.IO;

namespace ba
{
    internal static class bq
    {
        private static readonly Dictionary<String, String> values = ReadValues();

        private static Dictionary<String, String> ReadValues()
        {
            Dictionary<String, String> read = new Dictionary<String, String>();

            foreach (String line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bq.txt")))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    read[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
            return read;
        }

        private static String Get(String name)
        {
            String value;
            return values.TryGetValue(name, out value) ? value : name;
        }

        public static String a() { return Get(nameof(a)); }
        public static String B() { return Get(nameof(B)); }
        public static String b() { return Get(nameof(b)); }
        public static String C() { return Get(nameof(C)); }
        public static String c() { return Get(nameof(c)); }
        public static String D() { return Get(nameof(D)); }
        public static String d() { return Get(nameof(d)); }
        public static String E() { return Get(nameof(E)); }
        public static String e() { return Get(nameof(e)); }
        public static String g() { return Get(nameof(g)); }
        public static String h() { return Get(nameof(h)); }
        public static String I() { return Get(nameof(I)); }
        public static String i() { return Get(nameof(i)); }
        public static String J() { return Get(nameof(J)); }
        public static String j() { return Get(nameof(j)); }
        public static String K() { return Get(nameof(K)); }
        public static String k() { return Get(nameof(k)); }
        public static String af() { return Get(nameof(af)); }
        public static String aG() { return Get(nameof(aG)); }
        public static String ag() { return Get(nameof(ag)); }
        public static String aH() { return Get(nameof(aH)); }
        public static String ai() { return Get(nameof(ai)); }
        public static String aJ() { return Get(nameof(aJ)); }
        public static String aj() { return Get(nameof(aj)); }
        public static String aK() { return Get(nameof(aK)); }
        public static String ak() { return Get(nameof(ak)); }
        public static String aL() { return Get(nameof(aL)); }
        public static String al() { return Get(nameof(al)); }
        public static String aM() { return Get(nameof(aM)); }
        public static String am() { return Get(nameof(am)); }
        public static String aN() { return Get(nameof(aN)); }
        public static String an() { return Get(nameof(an)); }
        public static String aO() { return Get(nameof(aO)); }
        public static String ao() { return Get(nameof(ao)); }
        public static String aP() { return Get(nameof(aP)); }
        public static String ap() { return Get(nameof(ap)); }
        public static String aQ() { return Get(nameof(aQ)); }
        public static String aq() { return Get(nameof(aq)); }
        public static String aR() { return Get(nameof(aR)); }
        public static String ar() { return Get(nameof(ar)); }
        public static String aS() { return Get(nameof(aS)); }
        public static String @as() { return Get(nameof(@as)); }
        public static String at() { return Get(nameof(at)); }
        public static String aU() { return Get(nameof(aU)); }
        public static String au() { return Get(nameof(au)); }
        public static String av() { return Get(nameof(av)); }
        public static String aW() { return Get(nameof(aW)); }
        public static String aw() { return Get(nameof(aw)); }
        public static String aX() { return Get(nameof(aX)); }
        public static String ax() { return Get(nameof(ax)); }
        public static String aY() { return Get(nameof(aY)); }
        public static String ay() { return Get(nameof(ay)); }
        public static String aZ() { return Get(nameof(aZ)); }
        public static String az() { return Get(nameof(az)); }
        public static String BA() { return Get(nameof(BA)); }
        public static String Ba() { return Get(nameof(Ba)); }
        public static String BB() { return Get(nameof(BB)); }
        public static String Bb() { return Get(nameof(Bb)); }
    }
}
