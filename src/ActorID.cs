/*
 * Packs an actor reference into one 16-bit value. Bits 0x003F hold a 0–63 index, 0x0040 marks a
 * player, 0x0080 marks a position-based id, 0x1F00 hold a 0–31 sub id, and 0x2000 marks the
 * WarGod. Properties read and write these bits in place, explicit casts move the raw value to and
 * from integer types and PlayerPosID, and equality compares all 16 bits.
 */
using System;

public struct ActorID
{
	public static ActorID InvalidActor = new ActorID( INVALID );
	public static ActorID Self = new ActorID( 0xFFFE );

	/// <summary>
	/// 0xFFFF sets every bit, so isPlayer, isPosID and isWarGod all report true on an invalid id;
	/// check isValid before reading flags.
	/// </summary>
	private const ushort INVALID = 0xFFFF;

	private ushort actorID;

	public ActorID( ushort p )
	{
		this.actorID = p;
	}

	public bool isPlayer
	{
		get{ return (this.actorID & 0x0040) != 0; }
		set{
			if( value ){
				this.actorID |= 0x0040;
			}else{
				this.actorID &= unchecked((ushort)~0x0040);
			}
			// Clearing the WarGod bit on every write keeps a player or enemy id from also reading
			// as WarGod.
			this.isWarGod = false;
		}
	}

	public bool isEnemy
	{
		// Enemy is derived, not stored: any id that is neither player nor WarGod counts, so
		// setting isEnemy to false turns the id into a player.
		get{ return !this.isPlayer && !this.isWarGod; }
		set{ this.isPlayer = !value; this.isWarGod = false; }
	}

	public bool isPosID
	{
		get{ return (this.actorID & 0x0080) != 0; }
		set{
			if( value ){
				this.actorID |= 0x0080;
			}else{
				this.actorID &= unchecked((ushort)~0x0080);
			}
		}
	}

	public int nActorID
	{
		get{ return this.actorID & 0x003F; }
		set{
			// 0xE040 keeps only the player, WarGod and two top bits, so assigning the index also
			// clears isPosID and the sub id; e.g. 0x0385 with nActorID = 9 becomes 0x0009.
			this.actorID &= 0xE040;
			this.actorID |= (ushort)(value & 0x003F);
		}
	}

	public int nSubID
	{
		get{ return (this.actorID & 0x1F00) >> 8; }
		set{
			this.actorID &= unchecked((ushort)~0x1F00);
			this.actorID |= (ushort)((value & 0x1F) << 8);
		}
	}

	// WarGod only
	public bool isWarGod
	{
		get{ return (this.actorID & 0x2000) != 0; }
		set{
			if( value ){
				this.isPlayer = false;
				this.isPosID = false;
				this.actorID |= 0x2000;
			}else{
				this.actorID &= unchecked((ushort)~0x2000);
			}
		}
	}

	public static explicit operator int( ActorID p )
	{
		return (int)p.actorID;
	}

	public static explicit operator uint( ActorID p )
	{
		return (uint)p.actorID;
	}

	public static explicit operator short( ActorID p )
	{
		return (short)p.actorID;
	}

	public static explicit operator ushort( ActorID p )
	{
		return (ushort)p.actorID;
	}

	public static explicit operator PlayerPosID( ActorID p )
	{
		return p.isPosID ? (PlayerPosID)(byte)p.nActorID : PlayerPosID.InvalidPos;
	}

	public static explicit operator ActorID( int p )
	{
		// Only the low 16 bits survive, so 0x10045 becomes 0x0045, a player with index 5.
		return new ActorID( (ushort)p );
	}

	public static explicit operator ActorID( uint p )
	{
		return new ActorID( (ushort)p );
	}

	public static explicit operator ActorID( short p )
	{
		return new ActorID( (ushort)p );
	}

	public static explicit operator ActorID( ushort p )
	{
		return new ActorID( (ushort)p );
	}

	public static explicit operator ActorID( PlayerPosID p )
	{
		// isPosID is assigned last because the nActorID setter clears the 0x0080 bit.
		return new ActorID { isPlayer = true, nActorID = (int)p, isPosID = true };
	}

	public static bool operator == ( ActorID p1, ActorID p2 )
	{
		return p1.actorID == p2.actorID;
	}

	public static bool operator != ( ActorID p1, ActorID p2 )
	{
		return p1.actorID != p2.actorID;
	}

	public static bool operator == ( ActorID p1, ushort p2 )
	{
		return p1.actorID == p2;
	}

	public static bool operator != ( ActorID p1, ushort p2 )
	{
		return p1.actorID != p2;
	}

	public static bool operator == ( ushort p1, ActorID p2 )
	{
		return p1 == p2.actorID;
	}

	public static bool operator != ( ushort p1, ActorID p2 )
	{
		return p1 != p2.actorID;
	}

	public void Invalid()
	{
		this.actorID = INVALID;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override bool Equals( object obj )
	{
		return base.Equals( obj );
	}

	public bool isValid()
	{
		return this.actorID != INVALID;
	}

	public override string ToString()
	{
		if( this.isPosID ){
			PlayerPosID pos = (PlayerPosID)this;
			return string.Format( "Act:Pos:{0}:{1}", pos.x, pos.y );
		}else if( this.isWarGod ){
			return "Act:WarGod";
		}
		return string.Format( "Act:{0}:{1}", this.isPlayer ? "P" : "E", this.nActorID );
	}
}
