/*
 * Maps operator text and function names to shared handler instances and resolves them on request.
 * Three static dictionaries are built once, when the class is first used, and each entry holds a
 * single instance that every evaluation reuses. A lookup returns null for a name the dictionary
 * does not hold, and the executor turns that null into an exception.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public static class ExpressionOperations
    {
        /// <summary>
        /// The symbols - and + also appear among the binary operators; the node type, unary or
        /// binary, decides which table is consulted.
        /// </summary>
        private static readonly Dictionary<string, UnaryOperatorInfo> unaryOperators = new Dictionary
            <String, UnaryOperatorInfo>
            {
                {"-", new UnaryMinus()},
                {"!", new UnaryNot()},
                {"+", new UnaryPlus()}
            };

        /// <summary>
        /// Keys match exactly and case-sensitively, so " &amp;&amp;" or "and" finds nothing. The
        /// executor tests for BinaryAnd and BinaryOr by type to short-circuit, so mapping
        /// &amp;&amp; or || to other classes loses short-circuiting.
        /// </summary>
        private static readonly Dictionary<string, BinaryOperatorInfo> binaryOperators = new Dictionary
            <String, BinaryOperatorInfo>
            {
                {"&&", new BinaryAnd()},
                {"||", new BinaryOr()},
                {"^", new BinaryXor()},
                {">", new BinaryBigger()},
                {">=", new BinaryBiggerOrEquals()},
                {"==", new BinaryEquals()},
                {"<", new BinaryLower()},
                {"<=", new BinaryLowerOrEquals()},
                {"!=", new BinaryNotEquals()},
                {"/", new BinaryDivide()},
                {"%", new BinaryDivideRemainder()},
                {"-", new BinaryMinus()},
                {"*", new BinaryMultiply()},
                {"+", new BinaryPlus()},
            };

        /// <summary>
        /// Keys come from each function's IDENTIFIER constant, so a name written in an expression
        /// must match that constant exactly. If two classes shared an identifier, Add would throw
        /// while the type initializes, and every later use of this class would fail.
        /// </summary>
        private static readonly Dictionary<string, FunctionInfo> functions = new Dictionary<string, FunctionInfo>
        {
            {BoolToIntFunc.IDENTIFIER, new BoolToIntFunc()},
            {ParseBoolFunc.IDENTIFIER, new ParseBoolFunc()},
            {ParseDoubleFunc.IDENTIFIER, new ParseDoubleFunc()},
            {ParseIntFunc.IDENTIFIER, new ParseIntFunc()},
            {ParseTimeFunc.IDENTIFIER, new ParseTimeFunc()},
            {DayOfWeekFunc.IDENTIFIER, new DayOfWeekFunc()},
            {DayOfYearFunc.IDENTIFIER, new DayOfYearFunc()},
            {MonthFunc.IDENTIFIER, new MonthFunc()},
            {NowFunc.IDENTIFIER, new NowFunc()},
            {YearFunc.IDENTIFIER, new YearFunc()},
            {EpochFunc.IDENTIFIER, new EpochFunc()},
            {AbsFunc.IDENTIFIER, new AbsFunc()},
            {AcosFunc.IDENTIFIER, new AcosFunc()},
            {AsinFunc.IDENTIFIER, new AsinFunc()},
            {AtanFunc.IDENTIFIER, new AtanFunc()},
            {CeilFunc.IDENTIFIER, new CeilFunc()},
            {CosFunc.IDENTIFIER, new CosFunc()},
            {CoshFunc.IDENTIFIER, new CoshFunc()},
            {ExpFunc.IDENTIFIER, new ExpFunc()},
            {FabsFunc.IDENTIFIER, new FabsFunc()},
            {FloorFunc.IDENTIFIER, new FloorFunc()},
            {FmodFunc.IDENTIFIER, new FmodFunc()},
            {Log10Func.IDENTIFIER, new Log10Func()},
            {LogFunc.IDENTIFIER, new LogFunc()},
            {PowfFunc.IDENTIFIER, new PowfFunc()},
            {PowFunc.IDENTIFIER, new PowFunc()},
            {RoundFunc.IDENTIFIER, new RoundFunc()},
            {SinFunc.IDENTIFIER, new SinFunc()},
            {SinhFunc.IDENTIFIER, new SinhFunc()},
            {SqrtFunc.IDENTIFIER, new SqrtFunc()},
            {TanFunc.IDENTIFIER, new TanFunc()},
            {TanhFunc.IDENTIFIER, new TanhFunc()},
            {TruncFunc.IDENTIFIER, new TruncFunc()},
            {ContainsFunc.IDENTIFIER, new ContainsFunc()},
            {EndsWithFunc.IDENTIFIER, new EndsWithFunc()},
            {LowerFunc.IDENTIFIER, new LowerFunc()},
            {StartsWithFunc.IDENTIFIER, new StartsWithFunc()},
            {UpperFunc.IDENTIFIER, new UpperFunc()},
        };

        /// <summary>
        /// TryGetValue leaves the out value null on a miss, so an unknown name yields null rather
        /// than throwing, while a null name throws ArgumentNullException; the same holds for both
        /// lookups below.
        /// </summary>
        public static UnaryOperatorInfo GetUnaryOperator(string name)
        {
            UnaryOperatorInfo operatorInfo;
            unaryOperators.TryGetValue(name, out operatorInfo);
            return operatorInfo;
        }

        public static BinaryOperatorInfo GetBinaryOperator(string name)
        {
            BinaryOperatorInfo operatorInfo;
            binaryOperators.TryGetValue(name, out operatorInfo);
            return operatorInfo;
        }

        public static FunctionInfo GetFunction(string name)
        {
            FunctionInfo function;
            functions.TryGetValue(name, out function);
            return function;
        }
    }
}
