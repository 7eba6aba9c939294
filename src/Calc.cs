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
            Node n = Term();
            while (i < s.Length && (s[i] == '+' || s[i] == '-')) n = Node.Mk(s[i++].ToString(), n, Term());
            return n;
        }

        static Node Term()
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
            if (i > start) return Node.Num(double.Parse(s.Substring(start, i - start), CultureInfo.InvariantCulture));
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
            }
            throw new CalcError("неизвестная функция: " + n.Name);
        }

        public static string Show(object v)
        {
            return Fmt(Num(v));
        }

        // Computes a region's expression for a command ("=" and the others of the Вычисления menu).
        public static string Run(string cmd, string text, Dictionary<string, object> env)
        {
            Node n = Parse(text);
            return Show(Eval(n, env));
        }
    }
}
