/*
 * Exception type for store initialization, with and without a message.
 */
using System;

namespace SyleRex.TG {
    public class TGStoreInitializeException : Exception {
        public TGStoreInitializeException() {
        }

        public TGStoreInitializeException(string message) : base(message) {
        }
    }
}
