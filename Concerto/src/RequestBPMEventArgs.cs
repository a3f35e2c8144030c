/*
 * Carries one position value with an event, stored in a public field the constructor sets.
 */
using System;

namespace Concerto {
    public class RequestBPMEventArgs : EventArgs {
        public double pos;
        public RequestBPMEventArgs(double p) {
            pos = p;
        }
    }
}
