/*
 * Sends activation commands to a remote service as blocking HTTP GET requests and reports the
 * outcome as a bool. Each public method builds a dictionary of query parameters that always
 * includes a cmd key. AssembleRequest turns the dictionary into a URL that starts with the auth
 * parameter. The string overload of MakeSynchronousCall then performs the request and searches the
 * response body for the word Success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;

namespace Concerto {
    class ApiCaller {
        static string authkey = "apikey";

        public bool Noop() {
            Dictionary<string, string> qpars = new Dictionary<string, string>();
            qpars.Add("cmd", "noop");
            return MakeSynchronousCall(qpars);
        }

        public bool Activate(string cid) {
            Dictionary<string, string> qpars = new Dictionary<string, string>();
            qpars.Add("cmd", "activate");
            qpars.Add("clientid", cid);
            return MakeSynchronousCall(qpars);
        }

        public bool Deactivate(string cid) {
            Dictionary<string, string> qpars = new Dictionary<string, string>();
            qpars.Add("cmd", "deactivate");
            qpars.Add("clientid", cid);
            return MakeSynchronousCall(qpars);
        }

        /// <summary>
        /// Pairs are appended after the auth parameter in dictionary enumeration order, for example
        /// &amp;cmd=activate&amp;clientid= followed by the value exactly as passed.
        /// </summary>
        private string AssembleRequest(Dictionary<string, string> qpars) {
            string qs = "http://activation.example/activate.aspx?auth=" + authkey;
            foreach (string key in qpars.Keys) {
                string val;
                if (qpars.TryGetValue(key, out val))
                    qs += "&" + key + "=" + val;
            }
            return qs;
        }

        private bool MakeSynchronousCall(Dictionary<string, string> qpars) {
            return MakeSynchronousCall(AssembleRequest(qpars));
        }

        private bool MakeSynchronousCall(string qs) {
            WebRequest req = WebRequest.Create(qs);
            req.Method = "GET"; //POST or GET
            // GetResponse blocks until the server answers, and an HTTP or network failure throws
            // rather than returning false.
            WebResponse resp = req.GetResponse();
            string stat = new StreamReader(resp.GetResponseStream()).ReadToEnd();
            resp.Close();
            // Any body that contains Success anywhere counts as success, and every other body
            // returns false.
            if (stat.Contains("Success"))
                return true;
            return false;
        }
    }
}
