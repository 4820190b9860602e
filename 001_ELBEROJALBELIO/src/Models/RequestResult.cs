using System.Collections.Generic;
using System.Linq;
using ELBERO.JALBELIO.Common;

namespace ELBERO.JALBELIO.Models
{
    /// <summary>
    /// The envelope of every API reply: the entity, or the messages that tell why there is none.
    /// </summary>
    public class RequestResult<T> where T : class
    {
        public T Entity { get; set; }

        public List<string> ErrorMessages { get; set; } = new List<string>();

        public bool HasError => ErrorMessages != null && ErrorMessages.Any();

        /// <summary>
        /// A result carrying only the unexpected-error marker, which leads to the error page.
        /// </summary>
        public static RequestResult<T> NewUnexpectedError()
        {
            return new RequestResult<T> { ErrorMessages = new List<string> { Constants.UnexpectedErrorMessage } };
        }
    }

    /// <summary>
    /// Entity of the calls that answer nothing.
    /// </summary>
    public class VoidResult
    {
    }

    /// <summary>
    /// Entity of the calls that answer a flag.
    /// </summary>
    public class BooleanResult
    {
    }
}
