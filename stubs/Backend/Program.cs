// Stand-in for the backend that server.url names. The real one runs the program's Oracle SQL; this one
// holds no database and only lets the program get past its log-in and open every page.
// Usage: Backend.exe [url] (default http://127.0.0.1:8080/). Every reply is {"status","message","data"}.
//   POST /user/login {"account","password"}: the matching entry of users.json, without its password.
//   POST /query: success with no rows.
//   Any other call: a status other than success: it holds no orders.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Backend
{
    class Program
    {
        static void Main(string[] args)
        {
            string url = args.Length > 0 ? args[0].TrimEnd('/') + "/" : "http://127.0.0.1:8080/";
            var users = JArray.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.json")));
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Console.WriteLine("listening on " + url);
            int basePath = new Uri(url).AbsolutePath.Length - 1;
            while (true)
            {
                var context = listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                string api = context.Request.Url.AbsolutePath.Substring(basePath);
                Console.WriteLine("POST " + api + " " + body);
                byte[] reply = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Answer(api, body, users)));
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }

        static object Answer(string api, string body, JArray users)
        {
            if (api == "/user/login")
            {
                var arg = JObject.Parse(body);
                var user = users.FirstOrDefault(u => (string)u["account"] == (string)arg["account"] && (string)u["password"] == (string)arg["password"]);
                if (user == null)
                {
                    return new { status = "fail", message = "wrong account or password" };
                }
                var data = (JObject)user.DeepClone();
                data.Remove("password");
                return new { status = "success", data = data };
            }
            if (api == "/query")
            {
                return new { status = "success", data = new object[0] };
            }
            return new { status = "fail", message = "the backend stand-in holds no orders" };
        }
    }
}
