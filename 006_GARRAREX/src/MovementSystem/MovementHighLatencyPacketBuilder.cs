/*
 * Packs one movement sample into a JSON string or a compact byte array, and rebuilds a builder
 * from either form. The sample holds position, rotation, animation state and speed, a world stick,
 * and walk and strafe flags. Senders chain the With methods and then call an Assemble method.
 * Receivers call a static Unpack method and read the values back through the Get methods. Both
 * formats carry only the stick's x and z. The static IsUnitTest flag, shared by every instance,
 * decides whether failures throw or are logged and turned into a fallback value.
 */
using System.IO;
using Cysharp.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace MovementSystem
{
    public class MovementHighLatencyPacketBuilder
    {
        /// <summary>
        /// When this is true, every catch block rethrows as UnityException and the Unpack methods
        /// skip their empty-input asserts. When it is false, errors are logged and a fallback is
        /// returned: an empty string, an empty array or a default builder.
        /// </summary>
        public static bool IsUnitTest { get; set; } = false;

        private Vector3 m_position;
        private Quaternion m_rotation;
        private byte m_animationState;
        private float m_animationSpeed;
        private Vector3 m_worldStick;
        private bool m_walkOnly;
        private bool m_strafe;


        /// <summary>
        /// Each With call overwrites one field and returns this, so the calls can be chained in any
        /// order. The last call for a field wins.
        /// </summary>
        public MovementHighLatencyPacketBuilder WithWorldStick( Vector3 worldStick ) { m_worldStick = worldStick; return this; }
        public MovementHighLatencyPacketBuilder WithWalkOnly( bool walkOnly ) { m_walkOnly = walkOnly; return this; }
        public MovementHighLatencyPacketBuilder WithStrafe( bool strafeOnly ) { m_strafe = strafeOnly; return this; }
        public MovementHighLatencyPacketBuilder WithPosition( Vector3 position ) { m_position = position; return this; }
        public MovementHighLatencyPacketBuilder WithRotation( Quaternion rotation ) { m_rotation = rotation; return this; }
        public MovementHighLatencyPacketBuilder WithAnimationState( byte animationState ) { m_animationState = animationState; return this; }
        public MovementHighLatencyPacketBuilder WithAnimationSpeed( float animationSpeed ) { m_animationSpeed = animationSpeed; return this; }


        public Vector3 GetPosition( ) => m_position;
        public Quaternion GetRotation( ) => m_rotation;
        /// <summary>
        /// The animation state is widened from byte to int, so it always reads 0 to 255.
        /// </summary>
        public int GetAnimationState( ) => m_animationState;
        public float GetAnimationSpeed( ) => m_animationSpeed;
        public Vector3 GetWorldStick( ) => m_worldStick;
        public bool GetWalkOnly( ) => m_walkOnly;
        public bool GetStrafe( ) => m_strafe;


        /// <summary>
        /// Newtonsoft serializes this bag by property name, so renaming a property changes the JSON
        /// keys. Keys missing from incoming JSON leave their properties at zero or false.
        /// </summary>
        private class MovementPacketData
        {
            // Should we need to change the move data, not just append it (append to the end of the JSON string to create a new field to the JSON object).

            public float PositionX { get; set; }
            public float PositionY { get; set; }
            public float PositionZ { get; set; }

            public float QuatX { get; set; }
            public float QuatY { get; set; }
            public float QuatZ { get; set; }
            public float QuatW { get; set; }

            public byte AnimationState { get; set; }
            public float AnimationSpeed { get; set; }

            /// <summary>
            /// WorldStickY carries the stick's z component. The stick's y is never sent.
            /// </summary>
            public float WorldStickX { get; set; }
            public float WorldStickY { get; set; }

            public bool WalkOnly { get; set; }
            public bool Strafe { get; set; }
        }


        /// <summary>
        /// Serializes the current fields as one JSON object. Unlike the binary path, it does not
        /// check position or rotation.
        /// </summary>
        public string AssemblePacketJSON()
        {
            try
            {
                MovementPacketData data = new MovementPacketData()
                {
                    PositionX = m_position.x,
                    PositionY = m_position.y,
                    PositionZ = m_position.z,
                    QuatX = m_rotation.x,
                    QuatY = m_rotation.y,
                    QuatZ = m_rotation.z,
                    QuatW = m_rotation.w,
                    AnimationState = m_animationState,
                    AnimationSpeed = m_animationSpeed,
                    WorldStickX = m_worldStick.x,
                    WorldStickY = m_worldStick.z,
                    WalkOnly = m_walkOnly,
                    Strafe = m_strafe,
                };

                return JsonConvert.SerializeObject( data );
            }
            catch( System.Exception ex )
            {
                // In unit tests the failure surfaces as an exception. Otherwise it is logged and
                // an empty string is returned, which UnpackPacketJSON's assert reports if the
                // string is fed back in.
                if ( IsUnitTest )
                {
                    throw new UnityException( "AssemblePacketJSON Exception: " + ex.Message );
                }
                else
                {
                    GARRAREX.LogService.LogError( ZString.Format( "Exception: JsonConvert.SerializeObject {0}", ex.Message ) );
                    return string.Empty;
                }
            }
        }


        /// <summary>
        /// Writes a fixed 43-byte little-endian record. It holds 3 position floats (12 bytes), 4
        /// rotation floats (16), the animation state byte (1), the speed float (4), stick x and z
        /// (8), then the two flags as one byte each (2). UnpackPacketBinary reads the same order,
        /// so the two methods must change together.
        /// </summary>
        public byte[] AssemblePacketBinary()
        {
            try
            {
                using( MemoryStream memoryStream = new MemoryStream() )
                {
                    using( BinaryWriter writer = new BinaryWriter( memoryStream ) )
                    {
                        // The asserts report bad input. The if below repeats the same checks and
                        // returns an empty array instead of encoding the sample.
                        GARRAREX.DebugAssert.Assert( !float.IsInfinity( m_position.sqrMagnitude ), "AssemblePacketBinary: from position contains Infinity" );
                        GARRAREX.DebugAssert.Assert( GARRAREX.Tech.Maths.Maths.IsValidRotation( m_rotation ), "AssemblePacketBinary: from rotation is invalid (NaN or non-unit quaternion)" );
                        // A large component is also rejected here. For example, x = 1e20 squares
                        // to 1e40, which is past float's maximum, so sqrMagnitude becomes
                        // infinity.
                        if( float.IsInfinity( m_position.sqrMagnitude ) || !GARRAREX.Tech.Maths.Maths.IsValidRotation( m_rotation ) )
                        {
                            return new byte[ 0 ];
                        }

                        writer.Write( m_position.x );
                        writer.Write( m_position.y );
                        writer.Write( m_position.z );
                        writer.Write( m_rotation.x );
                        writer.Write( m_rotation.y );
                        writer.Write( m_rotation.z );
                        writer.Write( m_rotation.w );
                        // The byte goes out as a single byte, and the bools below also take one
                        // byte each.
                        writer.Write( m_animationState );
                        writer.Write( m_animationSpeed );
                        writer.Write( m_worldStick.x );
                        writer.Write( m_worldStick.z );
                        writer.Write( m_walkOnly );
                        writer.Write( m_strafe );

                        // ToArray copies the written bytes out before the using blocks dispose the
                        // stream.
                        return memoryStream.ToArray();
                    }
                }
            }
            catch( System.Exception ex )
            {
                if( IsUnitTest )
                {
                    throw new UnityException( "AssemblePacketBinary Exception: " + ex.Message );
                }
                else
                {
                    GARRAREX.LogService.LogError( ZString.Format( "Exception: AssemblePacketBinary {0}", ex.Message ) );
                    // The invalid-input path and this fallback both return an empty array, so
                    // callers cannot tell them apart by the result.
                    return new byte[ 0 ];
                }
            }
        }


        /// <summary>
        /// Rebuilds a builder from JSON made by AssemblePacketJSON. The stick comes back with y set
        /// to 0.
        /// </summary>
        public static MovementHighLatencyPacketBuilder UnpackPacketJSON( string json )
        {
            if( !IsUnitTest )
            {
                // Outside unit tests an empty string is reported here, but deserialization is
                // still attempted afterward.
                GARRAREX.DebugAssert.Assert( json.Length > 0, "json.Length == 0" );
            }

            try
            {
                // A JSON literal null deserializes to null data. Reading it below then throws, and
                // control lands in the catch block.
                MovementPacketData data = JsonConvert.DeserializeObject<MovementPacketData>( json );

                MovementHighLatencyPacketBuilder result = new MovementHighLatencyPacketBuilder()
                    .WithPosition( new Vector3( data.PositionX, data.PositionY, data.PositionZ ) )
                    .WithRotation( new Quaternion( data.QuatX, data.QuatY, data.QuatZ, data.QuatW ) )
                    .WithAnimationState( data.AnimationState )
                    .WithAnimationSpeed( data.AnimationSpeed )
                    .WithWorldStick( new Vector3( data.WorldStickX, 0.0f, data.WorldStickY ) )
                    .WithWalkOnly( data.WalkOnly )
                    .WithStrafe( data.Strafe );

                return result;
            }
            catch( System.Exception ex )
            {
                if ( IsUnitTest )
                {
                    throw new UnityException( "UnpackPacketJSON Exception: " + ex.Message );
                }
                else
                {
                    GARRAREX.LogService.LogError( ZString.Format( "Exception: AssemblePacketBinary {0}", ex.Message ) );
                    // On any parse error outside unit tests, a fresh builder with default field
                    // values is returned, never null.
                    return new MovementHighLatencyPacketBuilder();
                }
            }
        }


        /// <summary>
        /// Reads the layout written by AssemblePacketBinary, and bytes past the 43rd are ignored.
        /// It returns null when the decoded position or rotation fails the writer's checks. It
        /// returns a default builder when reading throws, for example when fewer than 43 bytes are
        /// supplied and BinaryReader reaches the end of the stream.
        /// </summary>
        public static MovementHighLatencyPacketBuilder UnpackPacketBinary( byte[] data )
        {
            if( !IsUnitTest )
            {
                GARRAREX.DebugAssert.Assert( data.Length != 0, "data.Length == 0" );
            }

            try
            {
                using( MemoryStream memoryStream = new MemoryStream( data ) )
                {
                    using( BinaryReader reader = new BinaryReader( memoryStream ) )
                    {
                        // C# evaluates arguments left to right, so the ReadSingle calls fill x, y
                        // and z in the order they were written.
                        Vector3 position = new Vector3( reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle() );
                        Quaternion rotation = new Quaternion( reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle() );
                        byte animationState = reader.ReadByte();
                        float animationSpeed = reader.ReadSingle();
                        Vector3 worldStick = new Vector3( reader.ReadSingle(), 0.0f, reader.ReadSingle() );
                        // The flags arrive as raw bytes, and any nonzero value becomes true below.
                        byte walkOnly = reader.ReadByte();
                        byte strafe = reader.ReadByte();

                        GARRAREX.DebugAssert.Assert( !float.IsInfinity( position.sqrMagnitude ), "UnpackPacketBinary: from position contains Infinity" );
                        GARRAREX.DebugAssert.Assert( GARRAREX.Tech.Maths.Maths.IsValidRotation( rotation ), "UnpackPacketBinary: from rotation is invalid (NaN or non-unit quaternion)" );
                        if( float.IsInfinity( position.sqrMagnitude ) || !GARRAREX.Tech.Maths.Maths.IsValidRotation( rotation ) )
                        {
                            // Null marks a packet that was read in full but held a rejected
                            // position or rotation. The catch block's default builder marks a read
                            // that failed.
                            return null;
                        }

                        MovementHighLatencyPacketBuilder result = new MovementHighLatencyPacketBuilder()
                            .WithPosition( position )
                            .WithRotation( rotation )
                            .WithAnimationState( animationState )
                            .WithAnimationSpeed( animationSpeed )
                            .WithWorldStick( worldStick )
                            .WithWalkOnly( walkOnly != 0 )
                            .WithStrafe( strafe != 0 );

                        return result;
                    }
                }
            }
            catch( System.Exception ex )
            {
                if ( IsUnitTest )
                {
                    throw new UnityException( "UnpackPacketBinary Exception: " + ex.Message );
                }
                else
                {
                    GARRAREX.LogService.LogError( ZString.Format( "Exception: UnpackPacketBinary {0}", ex.Message ) );
                    // The log text names the binary unpacker, so it can be told apart from the
                    // JSON failures.
                    return new MovementHighLatencyPacketBuilder();
                }
            }
        }


        /// <summary>
        /// Round-trips one sample through each format and asserts that every field comes back
        /// equal. The JSON sample keeps an unnormalized rotation, because only the binary path
        /// checks rotations.
        /// </summary>
        public static void Test()
        {
            // JSON

            MovementHighLatencyPacketBuilder testJSON = MovementHighLatencyPacketBuilder.UnpackPacketJSON(
                new MovementHighLatencyPacketBuilder()
                    .WithPosition( new Vector3( 111.0f, 222.0f, 333.0f ) )
                    .WithRotation( new Quaternion( 444.0f, 555.0f, 666.0f, 777.0f ) )
                    .WithAnimationState( 255 )
                    .WithAnimationSpeed( 999.0f )
                    .WithWorldStick( new Vector3( 666.0f, 0.0f, 999.0f ) )
                    .WithWalkOnly( false )
                    .WithStrafe( true )
                    .AssemblePacketJSON() );
            GARRAREX.DebugAssert.Assert( testJSON != null );
            GARRAREX.DebugAssert.Assert( testJSON.GetPosition() == new Vector3( 111.0f, 222.0f, 333.0f ) );
            GARRAREX.DebugAssert.Assert( testJSON.GetRotation() == new Quaternion( 444.0f, 555.0f, 666.0f, 777.0f ) );
            // 255 is the top of the byte range, so this checks that no bits of the state are lost.
            GARRAREX.DebugAssert.Assert( testJSON.GetAnimationState() == 255 );
            GARRAREX.DebugAssert.Assert( testJSON.GetAnimationSpeed() == 999.0f );
            GARRAREX.DebugAssert.Assert( testJSON.GetWorldStick() == new Vector3( 666.0f, 0.0f, 999.0f ) );
            // The two flags hold opposite values, so an exchange of WalkOnly and Strafe in either
            // encoding fails one of these checks.
            GARRAREX.DebugAssert.Assert( testJSON.GetWalkOnly() == false );
            GARRAREX.DebugAssert.Assert( testJSON.GetStrafe() == true );


            // Binary

            MovementHighLatencyPacketBuilder testBinary = MovementHighLatencyPacketBuilder.UnpackPacketBinary(
                new MovementHighLatencyPacketBuilder()
                    .WithPosition( new Vector3( 111.0f, 222.0f, 333.0f ) )
                    .WithRotation( new Quaternion( 444.0f, 555.0f, 666.0f, 777.0f ).normalized )
                    .WithAnimationState( 255 )
                    .WithAnimationSpeed( 999.0f )
                    .WithWorldStick( new Vector3( 666.0f, 0.0f, 999.0f ) )
                    .WithWalkOnly( false )
                    .WithStrafe( true )
                    .AssemblePacketBinary() );
            // The binary sample uses a normalized rotation, so it can pass the IsValidRotation
            // check that both the writer and the reader apply.
            GARRAREX.DebugAssert.Assert( testBinary != null );
            GARRAREX.DebugAssert.Assert( testBinary.GetPosition() == new Vector3( 111.0f, 222.0f, 333.0f ) );
            GARRAREX.DebugAssert.Assert( testBinary.GetRotation() == new Quaternion( 444.0f, 555.0f, 666.0f, 777.0f ).normalized );
            GARRAREX.DebugAssert.Assert( testBinary.GetAnimationState() == 255 );
            GARRAREX.DebugAssert.Assert( testBinary.GetAnimationSpeed() == 999.0f );
            GARRAREX.DebugAssert.Assert( testBinary.GetWorldStick() == new Vector3( 666.0f, 0.0f, 999.0f ) );
            GARRAREX.DebugAssert.Assert( testBinary.GetWalkOnly() == false );
            GARRAREX.DebugAssert.Assert( testBinary.GetStrafe() == true );
        }
    }
}
