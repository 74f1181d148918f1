/*
 * Gives coding rules an entity service that ServiceFactory finds through ICodingRuleService.
 */
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Services.Coding.Entities;

namespace VALRELIO.Services.Coding.Services
{
    public interface ICodingRuleService : IEntityService<CodingRule>
    {
    }

    public class CodingRuleService : EntityService<CodingRule>, ICodingRuleService
    {
    }
}
