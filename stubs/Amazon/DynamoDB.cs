// Stand-in for the AWS SDK's DynamoDB client: a table is Data/DynamoDB/<table>.json (read from and
// written to its run copy), a JSON array of items whose attributes are strings (S), numbers (N) or
// lists of strings (SS), the first of them the item's key. Scan and Query filter them by EQ and
// BEGINS_WITH conditions as DynamoDB does; PutItem adds an item or replaces the one of its key, and
// DeleteItem removes the item of a key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;

namespace Amazon.DynamoDBv2
{
    public class ComparisonOperator
    {
        public static readonly ComparisonOperator EQ = new ComparisonOperator("EQ");
        public static readonly ComparisonOperator BEGINS_WITH = new ComparisonOperator("BEGINS_WITH");

        private ComparisonOperator(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }

    public class AmazonDynamoDBClient
    {
        /// <summary>
        /// The credentials and region are ignored; the AWS client uses them to sign and route each
        /// request.
        /// </summary>
        public AmazonDynamoDBClient(AWSCredentials credentials, RegionEndpoint region)
        {
        }

        public void ScanAsync(ScanRequest request, AmazonServiceCallback<ScanRequest, ScanResponse> callback, AsyncOptions options = null)
        {
            // Every match comes back in one response, where DynamoDB pages scan results at 1 MB
            // with LastEvaluatedKey.
            Reply.Send(request, () => new ScanResponse { Items = Select(request.TableName, request.ScanFilter) }, callback);
        }

        public void QueryAsync(QueryRequest request, AmazonServiceCallback<QueryRequest, QueryResponse> callback, AsyncOptions options = null)
        {
            // KeyConditions filter like a scan filter here, and null returns every item, whereas
            // DynamoDB rejects a query with no key condition.
            Reply.Send(request, () => new QueryResponse { Items = Select(request.TableName, request.KeyConditions) }, callback);
        }

        public void PutItemAsync(PutItemRequest request, AmazonServiceCallback<PutItemRequest, PutItemResponse> callback, AsyncOptions options = null)
        {
            Reply.Send(request, () =>
            {
                var items = Load(request.TableName);
                // The key is the item's first attribute in enumeration order, not the table's key
                // schema as in DynamoDB.
                var key = new Dictionary<string, AttributeValue>();
                foreach (var first in request.Item)
                {
                    key[first.Key] = first.Value;
                    break;
                }
                items.RemoveAll(item => Same(item, key));
                items.Add(request.Item);
                Save(request.TableName, items);
                return new PutItemResponse();
            }, callback);
        }

        public void DeleteItemAsync(DeleteItemRequest request, AmazonServiceCallback<DeleteItemRequest, DeleteItemResponse> callback, AsyncOptions options = null)
        {
            Reply.Send(request, () =>
            {
                var items = Load(request.TableName);
                items.RemoveAll(item => Same(item, request.Key));
                Save(request.TableName, items);
                return new DeleteItemResponse();
            }, callback);
        }

        private static bool Same(Dictionary<string, AttributeValue> item, Dictionary<string, AttributeValue> key)
        {
            foreach (var pair in key)
                if (!item.TryGetValue(pair.Key, out AttributeValue value) || value.S != pair.Value.S || value.N != pair.Value.N)
                    return false;
            return true;
        }

        private static List<Dictionary<string, AttributeValue>> Select(string table, Dictionary<string, Condition> conditions)
        {
            var items = new List<Dictionary<string, AttributeValue>>();
            foreach (Dictionary<string, AttributeValue> item in Load(table))
                if (Matches(item, conditions))
                    items.Add(item);
            return items;
        }

        private static bool Matches(Dictionary<string, AttributeValue> item, Dictionary<string, Condition> conditions)
        {
            if (conditions == null)
                return true;
            foreach (var pair in conditions)
            {
                if (!item.TryGetValue(pair.Key, out AttributeValue value) || value.S == null)
                    return false;
                string wanted = pair.Value.AttributeValueList[0].S;
                // Any operator but BEGINS_WITH is treated as EQ, and an attribute with no string
                // value never matches, unlike DynamoDB, which compares numbers and supports more
                // operators.
                bool ok = pair.Value.ComparisonOperator == ComparisonOperator.BEGINS_WITH ? value.S.StartsWith(wanted, StringComparison.Ordinal) : value.S == wanted;
                if (!ok)
                    return false;
            }
            return true;
        }

        private static List<Dictionary<string, AttributeValue>> Load(string table)
        {
            string file = ServerStandIn.RunCopy(Path.Combine("DynamoDB", table + ".json"));
            if (!File.Exists(file))
                throw new AmazonServiceException("Requested resource not found: Table: " + table + " not found");
            var items = new List<Dictionary<string, AttributeValue>>();
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                foreach (JsonElement element in doc.RootElement.EnumerateArray())
                {
                    var item = new Dictionary<string, AttributeValue>();
                    foreach (JsonProperty p in element.EnumerateObject())
                        item[p.Name] = ToValue(p.Value);
                    items.Add(item);
                }
            return items;
        }

        private static void Save(string table, List<Dictionary<string, AttributeValue>> items)
        {
            using (var stream = new MemoryStream())
            {
                using (var json = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    json.WriteStartArray();
                    foreach (var item in items)
                    {
                        json.WriteStartObject();
                        foreach (var pair in item)
                        {
                            json.WritePropertyName(pair.Key);
                            if (pair.Value.S != null)
                                json.WriteStringValue(pair.Value.S);
                            else if (pair.Value.N != null)
                                json.WriteRawValue(pair.Value.N);
                            else if (pair.Value.SS.Count > 0)
                            {
                                json.WriteStartArray();
                                foreach (string entry in pair.Value.SS)
                                    json.WriteStringValue(entry);
                                json.WriteEndArray();
                            }
                            else
                                json.WriteBooleanValue(pair.Value.BOOL);
                        }
                        json.WriteEndObject();
                    }
                    json.WriteEndArray();
                }
                File.WriteAllBytes(ServerStandIn.RunCopy(Path.Combine("DynamoDB", table + ".json")), stream.ToArray());
            }
        }

        private static AttributeValue ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Number:
                    return new AttributeValue { N = e.GetRawText() };
                case JsonValueKind.Array:
                    var list = new List<string>();
                    foreach (JsonElement s in e.EnumerateArray())
                        list.Add(s.ToString());
                    return new AttributeValue { SS = list };
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return new AttributeValue { BOOL = e.GetBoolean() };
                default:
                    return new AttributeValue { S = e.ToString() };
            }
        }
    }
}

namespace Amazon.DynamoDBv2.Model
{
    public class AttributeValue
    {
        public string S { get; set; }
        public string N { get; set; }
        public bool BOOL { get; set; }
        public List<string> SS { get; set; } = new List<string>();
    }

    public class Condition
    {
        public ComparisonOperator ComparisonOperator { get; set; }
        public List<AttributeValue> AttributeValueList { get; set; } = new List<AttributeValue>();
    }

    public class ScanRequest
    {
        public string TableName { get; set; }
        public string ReturnConsumedCapacity { get; set; }
        public Dictionary<string, Condition> ScanFilter { get; set; }
    }

    public class QueryRequest
    {
        public string TableName { get; set; }
        public string ReturnConsumedCapacity { get; set; }
        public Dictionary<string, Condition> KeyConditions { get; set; }
    }

    public class PutItemRequest
    {
        public string TableName { get; set; }
        public Dictionary<string, AttributeValue> Item { get; set; } = new Dictionary<string, AttributeValue>();
    }

    public class PutItemResponse
    {
    }

    public class DeleteItemRequest
    {
        public string TableName { get; set; }
        public Dictionary<string, AttributeValue> Key { get; set; } = new Dictionary<string, AttributeValue>();
    }

    public class DeleteItemResponse
    {
    }

    public class ScanResponse
    {
        public List<Dictionary<string, AttributeValue>> Items { get; set; }
    }

    public class QueryResponse
    {
        public List<Dictionary<string, AttributeValue>> Items { get; set; }
    }
}

namespace Amazon.DynamoDBv2.DataModel
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DynamoDBTableAttribute : Attribute
    {
        public DynamoDBTableAttribute(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DynamoDBHashKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DynamoDBPropertyAttribute : Attribute
    {
    }
}
