using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SMathDecision
{
    // An error that a region shows as its result.
    public class CalcError : Exception
    {
        public CalcError(string message) : base(message) { }
    }

    // A node of an expression: "#" number, "$" name, an operator, or a function call.
    public class Node
    {
        public string Op, Name;
        public double V;
        public Node[] A = new Node[0];
        public static Node Num(double v) { return new Node { Op = "#", V = v }; }
        public static Node Mk(string op, params Node[] a) { return new Node { Op = op, A = a }; }
    }

    // Parses and computes what a math region holds.
    public static class Calc
    {
        static string s;
        static int i;

        public static Node Parse(string text)
        {
            s = text.Replace(" ", "");
            i = 0;
            if (s == "") throw new CalcError("пустое выражение");
            Node n = Cmp();
            if (i < s.Length) Fail();
            return n;
        }

        static void Fail()
        {
            throw new CalcError(i < s.Length && s[i] == '■' ? "не заполнено поле ■" : "синтаксическая ошибка");
        }

        static bool Eat(char c)
        {
            if (i < s.Length && s[i] == c) { i++; return true; }
            return false;
        }

        static Node Cmp()
        {
            Node n = Sum();
            return Eat('≡') ? Node.Mk("≡", n, Sum()) : n;
        }

        static Node Sum()
        {
            Node n = Product();
            while (i < s.Length && (s[i] == '+' || s[i] == '-')) n = Node.Mk(s[i++].ToString(), n, Product());
            return n;
        }

        static Node Product()
        {
            Node n = Unary();
            while (i < s.Length && (s[i] == '*' || s[i] == '/')) n = Node.Mk(s[i++].ToString(), n, Unary());
            return n;
        }

        static Node Unary()
        {
            if (Eat('-')) return Node.Mk("neg", Unary());
            Node n = Atom();
            return Eat('^') ? Node.Mk("^", n, Unary()) : n;
        }

        static Node Atom()
        {
            int start = i;
            if (Eat('('))
            {
                Node n = Cmp();
                if (!Eat(')')) Fail();
                return n;
            }
            while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
            double v;
            if (i > start)
            {
                if (!double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out v)) Fail();
                return Node.Num(v);
            }
            while (i < s.Length && (char.IsLetter(s[i]) || i > start && char.IsDigit(s[i]))) i++;
            if (i == start) Fail();
            string name = s.Substring(start, i - start);
            if (!Eat('(')) return new Node { Op = "$", Name = name };
            List<Node> args = new List<Node> { Cmp() };
            while (Eat(';')) args.Add(Cmp());
            if (!Eat(')')) Fail();
            return new Node { Op = "f", Name = name, A = args.ToArray() };
        }

        // Shows a number with "." and at most 4 decimals.
        public static string Fmt(double v)
        {
            if (double.IsNaN(v) || double.IsInfinity(v)) throw new CalcError("результат не определён");
            v = Math.Round(v, 4);
            return (v == 0 ? 0 : v).ToString("0.####", CultureInfo.InvariantCulture);
        }

        public static double Num(object v)
        {
            if (v is double) return (double)v;
            throw new CalcError("ожидалось число, а не матрица");
        }

        public static object Eval(Node n, Dictionary<string, object> env)
        {
            switch (n.Op)
            {
                case "#": return n.V;
                case "$":
                    if (!env.ContainsKey(n.Name)) throw new CalcError("не определено: " + n.Name);
                    return env[n.Name];
                case "f": return Call(n, n.A.Select(x => Eval(x, env)).ToArray());
                case "neg": return -Num(Eval(n.A[0], env));
            }
            double a = Num(Eval(n.A[0], env)), b = Num(Eval(n.A[1], env));
            switch (n.Op)
            {
                case "+": return a + b;
                case "-": return a - b;
                case "*": return a * b;
                case "/":
                    if (b == 0) throw new CalcError("деление на ноль");
                    return a / b;
                case "^": return Math.Pow(a, b);
                default: return Math.Abs(a - b) < 1e-12 ? 1.0 : 0.0;
            }
        }

        static object Call(Node n, object[] a)
        {
            if (n.Name != "mat" && a.Length != 1 || n.Name == "mat" && (a.Length < 2 || a.Length != 2 + Num(a[0]) * Num(a[1])))
                throw new CalcError("неверное число аргументов: " + n.Name);
            switch (n.Name)
            {
                case "sin": return Math.Sin(Num(a[0]));
                case "cos": return Math.Cos(Num(a[0]));
                case "tan": return Math.Tan(Num(a[0]));
                case "exp": return Math.Exp(Num(a[0]));
                case "ln": return Math.Log(Num(a[0]));
                case "sqrt": return Math.Sqrt(Num(a[0]));
                case "mat":
                    double[,] m = new double[(int)Num(a[0]), (int)Num(a[1])];
                    for (int k = 0; k < m.Length; k++) m[k / m.GetLength(1), k % m.GetLength(1)] = Num(a[k + 2]);
                    return m;
            }
            throw new CalcError("неизвестная функция: " + n.Name);
        }

        public static string Show(object v)
        {
            double[,] m = v as double[,];
            if (m == null) return Fmt(Num(v));
            return "mat(" + m.GetLength(0) + ";" + m.GetLength(1) + ";" + string.Join(";", m.Cast<double>().Select(Fmt)) + ")";
        }

        // Computes a region's expression for a command ("=" and the others of the Вычисления menu).
        public static string Run(string cmd, string text, Dictionary<string, object> env)
        {
            Node n = Parse(text);
            switch (cmd)
            {
                case "=": return Show(Eval(n, env));
                case "EXPAND": return Print(Expand(n));
                case "—": return Print(Expand(Subst(n, env)));
                case "DIFF":
                    n = Subst(n, env);
                    string x = Names(n).FirstOrDefault();
                    if (x == null) throw new CalcError("нет переменной");
                    return Print(Expand(D(n, x)));
                case "SOLVE": return Solve(Subst(n, env));
            }
            object v = Eval(n, env);
            if (cmd == "INVERT" && v is double)
            {
                if ((double)v == 0) throw new CalcError("деление на ноль");
                return Fmt(1 / (double)v);
            }
            double[,] m = v as double[,] ?? new double[,] { { (double)v } };
            double[,] inv = new double[m.GetLength(0), m.GetLength(0)];
            double det = Gauss(m, inv);
            if (cmd == "DET") return Fmt(det);
            if (det == 0) throw new CalcError("матрица вырождена");
            return Show(inv);
        }

        // Gauss-Jordan elimination: returns the determinant and fills inv with the inverse.
        static double Gauss(double[,] m0, double[,] inv)
        {
            int n = m0.GetLength(0);
            if (n != m0.GetLength(1)) throw new CalcError("матрица не квадратная");
            double[,] m = (double[,])m0.Clone();
            double det = 1;
            for (int i = 0; i < n; i++) inv[i, i] = 1;
            for (int c = 0; c < n; c++)
            {
                int p = Enumerable.Range(c, n - c).OrderByDescending(r => Math.Abs(m[r, c])).First();
                if (Math.Abs(m[p, c]) < 1e-12) return 0;
                if (p != c) det = -det;
                for (int k = 0; k < n; k++)
                {
                    double t = m[p, k]; m[p, k] = m[c, k]; m[c, k] = t;
                    t = inv[p, k]; inv[p, k] = inv[c, k]; inv[c, k] = t;
                }
                double d = m[c, c];
                det *= d;
                for (int k = 0; k < n; k++) { m[c, k] /= d; inv[c, k] /= d; }
                for (int r = 0; r < n; r++)
                {
                    double f = m[r, c];
                    if (r != c) for (int k = 0; k < n; k++) { m[r, k] -= f * m[c, k]; inv[r, k] -= f * inv[c, k]; }
                }
            }
            return det;
        }

        // The real roots in [-100; 100] of an expression in one name.
        static string Solve(Node n)
        {
            List<string> names = Names(n).Distinct().ToList();
            if (names.Count != 1) throw new CalcError(names.Count == 0 ? "нет неизвестной" : "больше одной неизвестной");
            Dictionary<string, object> env = new Dictionary<string, object>();
            Func<double, double> f = v =>
            {
                env[names[0]] = v;
                try { return Num(Eval(n, env)); } catch (CalcError) { return double.NaN; }
            };
            List<string> roots = new List<string>();
            double a = -100, fa = f(a);
            for (int k = 1; k <= 20001; k++)
            {
                double b = (k - 10000) / 100.0, fb = f(b);
                if (fa == 0) roots.Add(Fmt(a));
                else if (fa * fb < 0)
                {
                    double lo = a, hi = b;
                    for (int j = 0; j < 60; j++)
                    {
                        double mid = (lo + hi) / 2;
                        if (f(lo) * f(mid) <= 0) hi = mid; else lo = mid;
                    }
                    if (Math.Abs(f(lo)) < 1e-6) roots.Add(Fmt(lo));
                }
                a = b;
                fa = fb;
            }
            if (roots.Count == 0) throw new CalcError("корней не найдено");
            return string.Join("; ", roots.Distinct());
        }

        static IEnumerable<string> Names(Node n)
        {
            return (n.Op == "$" ? new[] { n.Name } : new string[0]).Concat(n.A.SelectMany(Names));
        }

        // Puts in the numbers that the definitions give.
        static Node Subst(Node n, Dictionary<string, object> env)
        {
            if (n.Op == "$" && env.ContainsKey(n.Name) && env[n.Name] is double) return Node.Num((double)env[n.Name]);
            return new Node { Op = n.Op, Name = n.Name, V = n.V, A = n.A.Select(a => Subst(a, env)).ToArray() };
        }

        static Node F(string f, Node u) { return new Node { Op = "f", Name = f, A = new[] { u } }; }

        // The derivative with respect to x.
        static Node D(Node n, string x)
        {
            Node u = n.A.Length > 0 ? n.A[0] : null, v = n.A.Length > 1 ? n.A[1] : null;
            switch (n.Op == "f" ? n.Name : n.Op)
            {
                case "#": return Node.Num(0);
                case "$": return Node.Num(n.Name == x ? 1 : 0);
                case "neg": return Node.Mk("neg", D(u, x));
                case "+":
                case "-": return Node.Mk(n.Op, D(u, x), D(v, x));
                case "*": return Node.Mk("+", Node.Mk("*", D(u, x), v), Node.Mk("*", u, D(v, x)));
                case "/": return Node.Mk("/", Node.Mk("-", Node.Mk("*", D(u, x), v), Node.Mk("*", u, D(v, x))), Node.Mk("^", v, Node.Num(2)));
                case "^":
                    if (Names(v).Contains(x)) throw new CalcError("показатель степени должен быть постоянным");
                    return Node.Mk("*", Node.Mk("*", v, Node.Mk("^", u, Node.Mk("-", v, Node.Num(1)))), D(u, x));
                case "sin": return Node.Mk("*", F("cos", u), D(u, x));
                case "cos": return Node.Mk("*", Node.Mk("neg", F("sin", u)), D(u, x));
                case "tan": return Node.Mk("/", D(u, x), Node.Mk("^", F("cos", u), Node.Num(2)));
                case "exp": return Node.Mk("*", n, D(u, x));
                case "ln": return Node.Mk("/", D(u, x), u);
                case "sqrt": return Node.Mk("/", D(u, x), Node.Mk("*", Node.Num(2), n));
            }
            throw new CalcError("нельзя дифференцировать: " + (n.Name ?? n.Op));
        }

        // A term of an expanded sum: a coefficient times names (or function calls) in powers.
        class Term
        {
            public double C;
            public SortedDictionary<string, double> P = new SortedDictionary<string, double>(StringComparer.Ordinal);
            public string Key { get { return string.Join("*", P.Select(p => p.Value == 1 ? p.Key : p.Key + "^" + (p.Value < 0 ? "(" + Fmt(p.Value) + ")" : Fmt(p.Value)))); } }
        }

        static List<Term> Collect(IEnumerable<Term> ts)
        {
            return ts.GroupBy(t => t.Key).Select(g => new Term { C = g.Sum(t => t.C), P = g.First().P }).Where(t => Math.Abs(t.C) > 1e-12).ToList();
        }

        static List<Term> K(double c) { return Collect(new[] { new Term { C = c } }); }

        static List<Term> At(string a)
        {
            Term t = new Term { C = 1 };
            t.P[a] = 1;
            return new List<Term> { t };
        }

        static List<Term> Scale(List<Term> a, double k) { return Collect(a.Select(t => new Term { C = t.C * k, P = t.P })); }

        static double? Const(List<Term> a) { return a.Count == 0 ? 0 : a.Count == 1 && a[0].P.Count == 0 ? a[0].C : (double?)null; }

        static List<Term> Mul(List<Term> a, List<Term> b)
        {
            return Collect(from x in a from y in b select Times(x, y, 1));
        }

        // x times y to the power e.
        static Term Times(Term x, Term y, double e)
        {
            Term t = new Term { C = x.C * Math.Pow(y.C, e), P = new SortedDictionary<string, double>(x.P, StringComparer.Ordinal) };
            foreach (var p in y.P)
            {
                t.P[p.Key] = (t.P.ContainsKey(p.Key) ? t.P[p.Key] : 0) + p.Value * e;
                if (t.P[p.Key] == 0) t.P.Remove(p.Key);
            }
            return t;
        }

        static List<Term> Pow(List<Term> a, double e)
        {
            if (a.Count == 0) return K(Math.Pow(0, e));
            if (a.Count == 1) return Collect(new[] { Times(new Term { C = 1 }, a[0], e) });
            if (e == Math.Floor(e) && e >= 0 && e <= 20)
            {
                List<Term> r = K(1);
                for (int k = 0; k < e; k++) r = Mul(r, a);
                return r;
            }
            return Pow(At("(" + Print(a) + ")"), e);
        }

        // Expands products and powers and collects like terms.
        static List<Term> Expand(Node n)
        {
            switch (n.Op)
            {
                case "#": return K(n.V);
                case "$": return At(n.Name);
                case "neg": return Scale(Expand(n.A[0]), -1);
                case "≡": throw new CalcError("сравнение не упрощается");
                case "f":
                    List<List<Term>> args = n.A.Select(Expand).ToList();
                    if (args.All(t => Const(t) != null)) return K(Num(Call(n, args.Select(t => (object)Const(t).Value).ToArray())));
                    return At(n.Name + "(" + string.Join(";", args.Select(Print)) + ")");
            }
            List<Term> a = Expand(n.A[0]), b = Expand(n.A[1]);
            double? e = Const(b);
            switch (n.Op)
            {
                case "+": return Collect(a.Concat(b));
                case "-": return Collect(a.Concat(Scale(b, -1)));
                case "*": return Mul(a, b);
                case "/":
                    if (e == 0) throw new CalcError("деление на ноль");
                    return Mul(a, Pow(b, -1));
            }
            return e != null ? Pow(a, e.Value) : At("(" + Print(a) + ")^(" + Print(b) + ")");
        }

        // Higher powers first.
        static string Print(List<Term> a)
        {
            string s = string.Concat(a.OrderByDescending(t => t.P.Values.Sum()).ThenBy(t => t.Key, StringComparer.Ordinal).Select(t =>
            {
                string c = Fmt(Math.Abs(t.C)), k = t.Key;
                return (t.C < 0 ? "-" : "+") + (k == "" ? c : c == "1" ? k : c + "*" + k);
            }));
            return s == "" ? "0" : s.TrimStart('+');
        }
    }
}
