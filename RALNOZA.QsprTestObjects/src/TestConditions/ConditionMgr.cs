using System;
using System.Collections.Generic;
using System.Text;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMInterface;
using RALNOZA.QsprTestObjects.Parameters;
using System.ComponentModel;

namespace RALNOZA.QsprTestObjects.TestConditions
{
    /// <summary>
    /// <para>This class handles the logic for Test Conditions.  Each TestConditionMgr
    /// contains one or more conditions, an action to take if this condition(s) is met,
    /// and the logic for deterimnings if the condition(s) is met.</para>
    /// 
    /// <para>An ConditionMgr object consists of three parts, 1) the list of
    /// conditions, 2) the condition expression, and 3) the action to perform when
    /// the conditionMgr is executed and the expression is true.</para>
    /// 
    /// 1) The list of conditions is a List of ICondition objects (which are the 
    /// classes that actually contain the logic for determining if a condition is met).
    /// The List may be created by adding conditions one at a time with the AddCondition()
    /// method or by setting the Conditions Property directly.  In either case, the list
    /// must have at least one ICondition object.
    /// 
    /// 2) The expression determines if the test should perform the action.  The
    /// expression is a string made up of ICondition names, AND, OR, NOT keywords, 
    /// and parentheses.  An Example of a valid expression might be:
    /// 
    /// (NOT PassCondition1) OR (MaxExecutesCondition2 AND ResultCondition1)
    /// 
    /// If no expression is set on an ConditionMgr, then the list of ICond objects is
    /// processed with an implicit 'AND' directive.
    /// 
    /// 3) If the the list of ICond conditions and the expression are both valid, then
    /// the last step in an TestConditionMgr is an action to take on the test if the
    /// expression is met. The Action property is set to one of PostConditionActions.
    /// </summary>
    [Serializable()]
    public class ConditionMgr
    {
        /// <summary>Current expression of the logic for the TestConditionMgr.</summary>
        private string expression;
        /// <summary>The fully parenthesized expression, stored as the list of tokens.</summary>
        private List<TokenTypePair> fullParenExpr;
        /// <summary>The list of ICondition objects to process in the TestConditionMgr.</summary>
        private List<BaseCondition> conditions;
        /// <summary>The action to perform on the test if the conditions are met.</summary>
        private PostConditionActions action;
        /// <summary>Index of the test to branch to if the action is PostConditionActions.Branch</summary>
        private string branchTextIndex = "";
        /// <summary>Test name of the test to branch to if the action is PostConditionActions.Branch</summary>
        private string branchOnTestName;
        /// <summary>Boolean to determine if we should branch based off of the index or the name of the test</summary>
        private bool branchByTestName;
        /// <summary>Enabled property</summary>
        private bool enabled = true;
        /// <summary>Flips the bit of the result for this ConditionMgr.</summary>
        private bool negateResult;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ConditionMgr()
        {
            this.expression = "";
            this.fullParenExpr = new List<TokenTypePair>();
            this.conditions = new List<BaseCondition>();
        }


        /// <summary>
        /// Constructor that takes an expression to use on the conditions.
        /// </summary>
        /// <param name="expression">Logical expression for determining if the action should be
        /// taken on the test.</param>
        public ConditionMgr(string expression)
        {
            this.expression = expression;
            // The expression is read by index and Length, so it must not be null. This applies
            // here and in the Expression setter.
            this.fullParenExpr = ConditionMgr.ParenthesizeAndTokenize(new List<TokenTypePair>(),expression);
            this.conditions = new List<BaseCondition>();
        }
        
        /// <summary>
        /// Gets or sets the logical expression to evaluate conditions against.
        /// </summary>
        public string Expression
        {
            get { return this.expression; }
            set
            {
                this.expression = value;

                // The tokens are rebuilt into the existing list on every set. The list therefore
                // always matches the current expression string.
                this.fullParenExpr = ConditionMgr.ParenthesizeAndTokenize(this.fullParenExpr, value);
            }
        }

        /// <summary>
        /// Gets or sets the list of conditions to evaluate for the condition expression.
        /// </summary>
        public List<BaseCondition> Conditions
        {
            get { return conditions; }
            set { conditions = value; }
        }

        /// <summary>
        /// Read only property that returns the expression that is fully parenthesized.
        /// </summary>
        public string FullParenExpression
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (TokenTypePair t in fullParenExpr)
                {
                    // Each token is followed by a space, so the returned text always ends with
                    // one.
                    sb.Append(t.Token);
                    sb.Append(" ");
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Readonly property that returns true if this ConditionMgr's Conditions are valid
        /// and the ConditionMgr is enabled.
        /// </summary>
        public bool IsValid
        {
            get
            {
                bool retval = true;
                // An empty Conditions list counts as valid. Disabling the manager makes it invalid
                // even when all conditions are valid.
                foreach (BaseCondition c in Conditions)
                {
                    if (!c.IsValid)
                    {
                        retval = false;
                        break;
                    }
                }

                if (!Enabled)
                {
                    retval = false;
                }
                return retval;
            }
        }


        [DefaultValue(false)]
        public bool NegateResult
        {
            get { return negateResult; }
            set { negateResult = value; }
        }

        /// <summary>
        /// Gets or sets the action to perform on the test.
        /// </summary>
        public PostConditionActions Action
        {
            get { return action; }
            set { action = value; }
        }

        /// <summary>
        /// Gets or sets the index to branch to if the action is Branch.
        /// </summary>
        [DefaultValue("")]
        public string BranchTestIndex
        {
            get { return branchTextIndex; }
            set { branchTextIndex = value; }
        }

        /// <summary>
        /// Gets or sets the name of the test to branch to if the action is Branch.
        /// </summary>
        public string BranchOnTestName
        {
            get { return branchOnTestName; }
            set { branchOnTestName = value; }
        }

        /// <summary>
        /// Gets or sets the boolean to determine if we should branch based off of the index or the name of the test
        /// </summary>
        public bool BranchByTestName
        {
            get { return branchByTestName; }
            set { branchByTestName = value; }
        }


        /// <summary>
        /// Gets or sets whether or not this ConditionMgr is enabled
        /// </summary>
        [DefaultValue(true)]
        public bool Enabled
        {
            get { return enabled;}
            set {enabled = value;}
        }

        /// <summary>
        /// Adds a condition to this ConditionMgr.
        /// </summary>
        /// <param name="cond">ICondition to add to this ConditionMgr.</param>
        public void AddCondition(BaseCondition cond)
        {
            conditions.Add(cond);
        }

        /// <summary>
        /// Gets a condition by name.
        /// </summary>
        /// <param name="name">Name of the ICondition</param>
        /// <returns>ICondition with the given name, null if one is not found</returns>
        public BaseCondition GetCondition(string name)
        {
            foreach (BaseCondition cond in conditions)
            {
                // Names match case-insensitively, and with duplicate names the first one in the
                // list wins.
                if (cond.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return cond;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes a condition by name.
        /// </summary>
        /// <param name="name">name of the condition to remove</param>
        /// <returns>An ICondition that was removed.</returns>
        public BaseCondition RemoveCondition(string name)
        {
            BaseCondition retCond = null;
            foreach (BaseCondition cond in conditions)
            {
                if (cond.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    retCond = cond;
                    // can't continue because may be in foreach
                    conditions.Remove(cond);
                    // This break must stay. Removing from the list ends the foreach, because the
                    // enumerator throws on its next step after the list changes. Only the first
                    // match is removed.
                    break;
                }
            }

            return retCond;
        }

        /// <summary>
        /// Determines if all Conditions that are a part of this ConditionMgr are met,
        /// evaluated against the expression given.
        /// </summary>
        /// <param name="currentTestParams">Parameters for the current test</param>
        /// <param name="currentTestResult">Result from the current test execution.</param>
        /// <returns>True if this ConditionMgr is met, false otherwise.</returns>
        public bool IsConditionMet(ParameterCollection currentTestParams, TestResult currentTestResult)
        {
            Stack<ConditionBoolPair> opStack = new Stack<ConditionBoolPair>();
            Stack<string> tempStack = new Stack<string>();

            // A disabled manager, or one with any invalid condition, is never met. This check
            // comes before parsing, so such a manager returns false without throwing even if its
            // expression is malformed.
            if (!IsValid) // So that we don't have to check every single time in the foreach
            {
                return false;
            }

            // With no expression, the conditions are combined with an implicit AND.
            if (fullParenExpr.Count == 0)
            {
                bool allMet = true;
                foreach (BaseCondition c in Conditions)
                {
                    if (!c.IsConditionMet(currentTestParams, currentTestResult))
                    {
                        allMet = false;
                        break;
                    }
                }
                return NegateResult ? !allMet : allMet;
            }

            foreach (TokenTypePair t in fullParenExpr)
            {
                switch (t.Type)
                {
                    case TokenType.Condition: // Evaluate the condition, save t's bool to stuff into the op stack
                        // Only the condition and its inputs are stored here. The condition is
                        // evaluated lazily when Result is read during reduction. A name with no
                        // matching condition gives a null cond, which reads as false.
                        opStack.Push(new ConditionBoolPair(GetCondition(t.Token), currentTestParams, currentTestResult));
                        break;
                    case TokenType.OpParen:
                    case TokenType.AndOrNot:
                    case TokenType.And:
                    case TokenType.Or:
                    case TokenType.Not:
                        // Operators wait here until the ")" closing their group. Evaluation
                        // therefore depends on ParenthesizeAndTokenize having wrapped every NOT,
                        // AND and OR in its own pair of parentheses.
                        tempStack.Push(t.Token);
                        break;
                    case TokenType.ClsParen:
                        // The loop stops at the matching "(" so only the operators of the
                        // innermost group are applied. The "(" itself is discarded just after the
                        // loop.
                        while (tempStack.Count > 0 && tempStack.Peek() != "(")
                        {
                            string op = tempStack.Pop();
                            // Keywords keep the case they were typed in, so the text is compared
                            // upper-cased. The keywords are typed AndOrNot, so the operator is
                            // chosen by its text and not by its token type.
                            switch (op.ToUpper())
                            {
                                case "NOT":
                                    ConditionBoolPair notCond = opStack.Pop();
                                    opStack.Push(EvaluatePiece(notCond, null, TokenType.Not));
                                    break;
                                case "AND":
                                {
                                    // The top of the stack is the right operand. Passing andCond2
                                    // first keeps left-to-right order, and with && the right
                                    // condition is not evaluated when the left one is false.
                                    ConditionBoolPair andCond1 = opStack.Pop();
                                    ConditionBoolPair andCond2 = opStack.Pop();
                                    opStack.Push(EvaluatePiece(andCond2, andCond1, TokenType.And));
                                    break;
                                }
                                case "OR":
                                {
                                    // The same order is used as for AND. With || the right
                                    // condition is skipped when the left one is true.
                                    ConditionBoolPair orCond1 = opStack.Pop();
                                    ConditionBoolPair orCond2 = opStack.Pop();
                                    opStack.Push(EvaluatePiece(orCond2, orCond1, TokenType.Or));
                                    break;
                                }
                                default:
                                    throw new Exception("Invalied operator string passed to ConditionMgr.IsConditionMet (only allowed are And, Or, and Not)");
                            }
                        }

                        if (tempStack.Count > 0)
                        {
                            tempStack.Pop();
                        }
                        break;
                    default:
                        throw new Exception("Invalid TokenType in in ConditionMgr.IsConditionMet()");
                }
            }

            // Some error checking - need to make sure the right number of things are on the operator stack!
            if (tempStack.Count != 0 || opStack.Count != 1)
            {
                throw new Exception("Invalid expression passed to ConditionMgr.IsConditionMet()");
            }

            // The ternary evaluates only one branch, so the single result is popped exactly once.
            // NegateResult is applied only here, after a valid evaluation. A disabled or invalid
            // manager returns false from the early exit whatever NegateResult says.
            return NegateResult ? !opStack.Pop().Result : opStack.Pop().Result;
        }

        /// <summary>
        /// Returns a copy of this ConditionMgr
        /// </summary>
        /// <returns>returns a copy of this ConditionMgr</returns>
        public ConditionMgr Clone()
        {
            ConditionMgr retval = new ConditionMgr();
            // Going through the setter builds the copy's own token list from the same text. The
            // copy shares no token objects with this instance.
            retval.Expression = Expression;

            foreach (BaseCondition mc in conditions)
            {
                // Each condition is cloned, so changing a condition on the copy does not affect
                // this manager.
                retval.AddCondition(mc.Clone());
            }

            retval.Action = Action;
            retval.BranchTestIndex = BranchTestIndex;
            retval.BranchOnTestName = BranchOnTestName;
            retval.branchByTestName = branchByTestName;
            retval.Enabled = Enabled;
            retval.NegateResult = NegateResult;

            return retval;
        }

        #region Nested Types

        /// <summary>
        /// Used to associate a boolean with whether a particular condition is met.
        /// </summary>
        class ConditionBoolPair
        {
            BaseCondition cond;
            bool boolVal;
            ParameterCollection currentParams;
            TestResult currentResult;

            public ConditionBoolPair(BaseCondition cond, ParameterCollection currentParams, TestResult currentResult)
            {
                this.cond = cond;
                this.boolVal = false;
                this.currentParams = currentParams;
                this.currentResult = currentResult;
            }

            public ConditionBoolPair(bool boolVal)
            {
                this.cond = null;
                this.boolVal = boolVal;
                this.currentParams = null;
                this.currentResult = TestResult.Pass;
            }

            /// <summary>
            /// Setting a value turns the pair into a plain boolean. After that, Result returns it
            /// without consulting any condition.
            /// </summary>
            public bool BoolVal
            {
                set
                {
                    boolVal = value;
                    cond = null;
                }
            }

            public bool Result
            {
                get
                {
                    // While a condition is attached, every read evaluates it again against the
                    // stored parameters and result.
                    if (cond != null)
                    {
                        boolVal = cond.IsConditionMet(currentParams, currentResult);
                    }

                    return boolVal;
                }
            }
        }

        /// <summary>
        /// Used to associate a string with a particular token type
        /// </summary>
        [Serializable()]
        class TokenTypePair
        {
            string token;
            TokenType type;

            public TokenTypePair(string token, TokenType type)
            {
                this.token = token;
                this.type = type;
            }

            public string Token
            {
                get { return token; }
            }

            public TokenType Type
            {
                get { return type; }
            }
        }

        /// <summary>
        /// Possible types a "token" that we find in our expression to parse
        /// </summary>
        [Serializable()]
        enum TokenType
        {
            OpParen,
            ClsParen,
            AndOrNot,
            And,
            Or,
            Not,
            Condition
        }

        #endregion

        #region Private helper methods
        /// <summary>
        /// Places parentheses around each operand pair of the given keyword.  Run from
        /// ParenthesizeAndTokenize, since otherwise our order of ops (if not
        /// specified in the expression, i.e A or B and C) is wrong. This method ensures
        /// that the "or" evaluates last.
        /// </summary>
        /// <param name="tokens">List of TokenTypePair objects to hold our parenthesized expression</param>
        /// <param name="keyword">keyword to parenthesize around</param>
        private static void ParenthesizeKeyword(List<TokenTypePair> tokens, string keyword)
        {
            int i = 0;
            int parenIndex = 0;
            for (i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].Token.Equals(keyword, StringComparison.OrdinalIgnoreCase))
                {
                    // The left operand is either a single condition or a parenthesized group
                    // ending just before the keyword. In the group case, the search goes back to
                    // its "(". The keyword must not be the first token, otherwise index -1 is
                    // read.
                    parenIndex = i-1;
                    if (tokens[parenIndex].Type != TokenType.Condition)
                    {
                        parenIndex = FindParen(tokens, parenIndex, true);
                    }
                    tokens.Insert(parenIndex, new TokenTypePair("(", TokenType.OpParen));
                    // The inserted "(" shifts the keyword one place right, so i is moved to keep
                    // pointing at it.
                    i++;

                    parenIndex = i + 1;
                    if (tokens[parenIndex].Type != TokenType.Condition)
                    {
                        parenIndex = FindParen(tokens, parenIndex, false);
                    }
                    // The ")" goes after the right operand, or after the ")" that closes it. The
                    // loop then continues past the new tokens, so each keyword is wrapped once.
                    tokens.Insert(parenIndex + 1, new TokenTypePair(")", TokenType.ClsParen));
                }
            }
        }

        /// <summary>
        /// Fully parenthesizes and tokenizes an expression, storing the results in ConditionMgr.fullParenExpr.
        /// </summary>
        /// <param name="tokens">List of TokenTypePair objects to hold our parenthesized expression</param>
        /// <param name="expr">Expression to tokenize.</param>
        /// <returns></returns>
        private static List<TokenTypePair> ParenthesizeAndTokenize(List<TokenTypePair> tokens, string expr)
        {
            int index = 0;
            int lastTokenTypeIndex = 0;
            char[] delim = new char[] { ' ', '(', ')' };

            // The list passed in is reused and emptied first, so a new expression fully replaces
            // the previous tokens.
            tokens.Clear();

            // The initial tokenize loop
            while (index < expr.Length)
            {
                char c = expr[index];

                switch (c)
                {
                    case ' ':
                        index++;
                        break;
                    case '(':
                        tokens.Add(new TokenTypePair("(", TokenType.OpParen));
                        index++;
                        break;
                    case ')':
                        tokens.Add(new TokenTypePair(")", TokenType.ClsParen));
                        index++;
                        break;
                    default:
                        lastTokenTypeIndex = expr.IndexOfAny(delim, index);

                        string sTok;
                        if (lastTokenTypeIndex >= 0)
                        {
                            sTok = expr.Substring(index, lastTokenTypeIndex - index);
                            // This moves index to the delimiter. The delimiter is not consumed
                            // here; the next iteration handles the space or parenthesis it marks.
                            index += lastTokenTypeIndex - index;
                        }
                        else
                        {
                            // When no delimiter follows, the rest of the string is the last token.
                            sTok = expr.Substring(index);
                            index = expr.Length;
                        }

                        // Check for keywords (case-insensitive)
                        if (sTok.Equals("and", StringComparison.OrdinalIgnoreCase)
                            || sTok.Equals("or", StringComparison.OrdinalIgnoreCase)
                            || sTok.Equals("not", StringComparison.OrdinalIgnoreCase))
                        {
                            // Only the words and, or and not in any case are operators. Every
                            // other run of characters is taken as a condition name.
                            tokens.Add(new TokenTypePair(sTok, TokenType.AndOrNot));
                        }
                        else
                        {
                            tokens.Add(new TokenTypePair(sTok, TokenType.Condition));
                        }
                        break;
                }
            }

            index = 0;
            int closeParenIndex = 0;
            // This look ensures that all 'NOT' operations are appropriately parenthesized
            for (; index < tokens.Count; index++)
            {
                if (tokens[index].Token.Equals("NOT", StringComparison.OrdinalIgnoreCase))
                {
                    // Each NOT gets its own parentheses so IsConditionMet applies it as soon as
                    // its ")" is reached. This binds NOT tighter than AND and OR.
                    tokens.Insert(index, new TokenTypePair("(", TokenType.OpParen));
                    index++;

                    closeParenIndex = index + 1;
                    // A run of NOTs is wrapped as one group around the final operand. Later
                    // iterations reach the inner NOTs and wrap them too. For example, "NOT NOT A"
                    // becomes "( NOT ( NOT A ) )".
                    while (tokens[closeParenIndex].Token.Equals("NOT", StringComparison.OrdinalIgnoreCase))
                    {
                        closeParenIndex++;
                    }

                    if (tokens[closeParenIndex].Type != TokenType.Condition)
                    {
                        closeParenIndex = FindParen(tokens, closeParenIndex, false);
                    }
                    tokens.Insert(closeParenIndex + 1, new TokenTypePair(")", TokenType.ClsParen));
                }
            }

            // AND is wrapped before OR, which gives AND the higher precedence. For example, "A OR
            // B AND C" becomes "A OR ( B AND C )" and then "( A OR ( B AND C ) )".
            ParenthesizeKeyword(tokens, "AND");
            ParenthesizeKeyword(tokens, "OR");

            return tokens;
        }

        /// <summary>
        /// Determines the index of the parenthesis that matches the parenthesis at index.  An
        /// operator can either be an '(' or a ')'.
        /// </summary>
        /// <param name="tokens">The expression contained in a List.</param>
        /// <param name="index">Index of the operator to start at.  This index is added to, depending
        /// on the value of findReverse.</param>
        /// <param name="findReverse">True if we should find the previous parenthesis, e.g
        /// search from end to start of the list, false otherwise.</param>
        /// <returns></returns>
        private static int FindParen(List<TokenTypePair> tokens, int index, bool findReverse)
        {
            // The number of parens we expect to see
            int parenCount = 1;

            // If we are not findReverse, the increment is positive, otherwise is negative
            int increment = findReverse ? -1 : 1;

            do
            {
                index += increment;

                // The starting token must be a parenthesis. Searching backward inverts the
                // counting, so a ")" opens a level and a "(" closes one. Unbalanced input runs
                // past either end of the list and throws.
                if (tokens[index].Type == TokenType.OpParen)
                {
                    parenCount += increment;
                }
                else if (tokens[index].Type == TokenType.ClsParen)
                {
                    parenCount -= increment;
                }
            }
            while (parenCount > 0);

            return index;
        }

        /// <summary>
        /// Evaluates one "operation" of our expression.
        /// </summary>
        /// <param name="cond1">The first condition/operator.</param>
        /// <param name="cond2">If the operation is an "and" or an "or", this is the second
        /// operator, otherwise this is null.</param>
        /// <param name="op">If the operation is a Not, And, or Or.</param>
        /// <returns></returns>
        private static ConditionBoolPair EvaluatePiece(ConditionBoolPair cond1, ConditionBoolPair cond2, TokenType op)
        {
            switch (op)
            {
                case TokenType.Not:
                    // Setting BoolVal drops the condition reference, so the combined value is
                    // fixed. Reading Result later will not re-evaluate the original condition.
                    cond1.BoolVal = !cond1.Result;
                    break;
                case TokenType.And:
                    cond1.BoolVal = cond1.Result && cond2.Result;
                    break;
                case TokenType.Or:
                    cond1.BoolVal = cond1.Result || cond2.Result;
                    break;
                default:
                    throw new Exception("Invalied operator string passed to ConditionMgr.EvaluatePiece (only allowed are And, Or, and Not)");
            }

            return cond1;
        }


        #endregion
    }
}
