using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX.Automation.Runtime.QueryLanguage;
using Newtonsoft.Json;

namespace GARRAREX.Automation.Runtime
{
  /// <summary>
  /// Answers each message of a transport as a query over the scene: a search query with the paths of the nodes found
  /// (a JSON array), an execute query with each node's path and its expression's value (a JSON object), and a query that
  /// does not parse or run with "error: " and why.
  /// </summary>
  public static class QueryResponder
  {
    public static void Serve(ITransport transport)
    {
      transport.OnReceivedMessage += rawMessage => transport.SendMessage(Answer(rawMessage));
      transport.Start();
    }

    private static string Answer(string rawMessage)
    {
      try
      {
        Query query = Parser.BuildQuery(Lexer.Tokenize(rawMessage));
        RoutingNode[] nodes = QueryRunner.Select(query);
        if (query.Type == QueryType.Execute)
        {
          var values = new Dictionary<string, object>();
          foreach (RoutingNode node in nodes)
          {
            object value = null;
            QueryRunner.Execute(query, node)?.TryGetValue(out value);
            values[node.Path] = value;
          }
          return JsonConvert.SerializeObject(values);
        }
        return JsonConvert.SerializeObject(nodes.Select(node => node.Path));
      }
      catch (Exception e)
      {
        return "error: " + e.Message;
      }
    }
  }
}
