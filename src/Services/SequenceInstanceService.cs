/*
 * Gives stored sequence counters an entity service that ServiceFactory finds through
 * ISequenceInstanceService.
 */
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Services.Coding.Entities;

namespace VALRELIO.Services.Coding.Services
{
    public interface ISequenceInstanceService : IEntityService<SequenceInstance>
    {
    }

    public class SequenceInstanceService : EntityService<SequenceInstance>, ISequenceInstanceService
    {
    }
}
