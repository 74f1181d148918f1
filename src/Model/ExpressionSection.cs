/*
 * Section whose code comes from a GetExtension or GetAttribute expression evaluated against the
 * entity instance.
 */
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Runtime.DataObject.Entity;

namespace VALRELIO.Services.Coding.Engine.Model
{
    class ExpressionSection : BizSection
    {

        string expression;

        protected override void FillData()
        {
            expression = this.section.Expression;
        }

        public override string GetCoding()
        {
            // The expression is parsed again on each call, and an unrecognised one throws here.
            Utils.ExpressionEvaluator evaluator = new Utils.ExpressionEvaluator(expression);
            return evaluator.GetExpressionValue(entityInstance);
        }
    }
}
