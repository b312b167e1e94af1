using System.Reflection;
using ProtoBuf.Meta;
using ProtoBuf.Serializers;

/// <summary>
/// The protobuf-net model of the game's data and saves. The classes it reads and writes carry
/// their [ProtoContract] marks; protobuf-net's runtime model builds the serializer of each.
/// </summary>
public sealed class DDDSerializer : TypeModel
{
    private static readonly MethodInfo m_runtimeSerializer = FindRuntimeSerializer();

    private static MethodInfo FindRuntimeSerializer()
    {
        foreach (MethodInfo method in typeof(TypeModel).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (method.Name == "GetSerializer" && method.IsGenericMethodDefinition && method.GetParameters().Length == 0)
            {
                return method;
            }
        }
        return null;
    }

    protected override ISerializer<T> GetSerializer<T>()
    {
        return (ISerializer<T>)m_runtimeSerializer.MakeGenericMethod(typeof(T)).Invoke(RuntimeTypeModel.Default, null);
    }
}
