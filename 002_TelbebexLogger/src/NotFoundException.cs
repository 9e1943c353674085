/*
 * Raised by NameRegistrar.get for an absent key; Logger.getLogger catches it to create a new
 * logger.
 */
using System;

namespace Telbebex.Logger
{
    public class NotFoundException : Exception
    {
        private static long serialVersionUID = (long)8744022794646381475L;

        public NotFoundException() : base() { }

        public NotFoundException(String detail) : base(detail) { }
    }
}
