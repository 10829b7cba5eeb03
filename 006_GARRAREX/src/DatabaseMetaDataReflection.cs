using pbr = global::Google.Protobuf.Reflection;

/// <summary>
/// The schema of DatabaseMetaData.proto for Google.Protobuf's reflection: the database's meta
/// data message (first, with no fields the client reads) and DatabaseConfig (second, its main
/// image index). Only DatabaseConfig has a class here.
/// </summary>
public static class DatabaseMetaDataReflection
{
	private static readonly pbr::FileDescriptor descriptor;

	public static pbr::FileDescriptor Descriptor => descriptor;

	static DatabaseMetaDataReflection()
	{
		// The serialized FileDescriptorProto: messages DatabaseMetaData {} and
		// DatabaseConfig { int32 MainImageIndex = 1; }, proto3.
		byte[] descriptorData = global::System.Convert.FromBase64String(
			"ChZEYXRhYmFzZU1ldGFEYXRhLnByb3RvIhIKEERhdGFiYXNlTWV0YURhdGEiOAoORGF0YWJhc2VDb25maWcSJgoOTWFpbkltYWdlSW5kZXgYASABKAVSDk1haW5JbWFnZUluZGV4YgZwcm90bzM=");
		descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData, new pbr::FileDescriptor[] { },
			new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[]
			{
				null,
				new pbr::GeneratedClrTypeInfo(typeof(global::DatabaseConfig), global::DatabaseConfig.Parser, new[] { "MainImageIndex" }, null, null, null, null),
			}));
	}
}
