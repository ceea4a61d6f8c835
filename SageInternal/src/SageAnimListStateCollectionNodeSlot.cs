/*
 * Holds a list of weighted animation entries that it rebuilds from config, so that the anim list
 * state slot can pick one of them at random when it starts. ReadFromConfig fills AnimList from
 * indexed config keys. AnimList and AnimCount expose the entries to the picker, and LastAnimIndex
 * receives the index it chose.
 */
using System.Collections.Generic;

using UnityEngine;

namespace SageInternal {

	public class SageAnimListStateCollectionNodeSlot : SageBaseNodeSlot {
		/// <summary>
		/// Stays -1 until an entry has been chosen and written through LastAnimIndex.
		/// </summary>
		private int 							  m_nLastAnimIndex = -1;

		private List<SageAnimListEntry>			  m_oAnimList	   = new List<SageAnimListEntry>();


		/// <summary>
		/// m_fAnimChance is a relative weight, not a probability; the constructor defaults match
		/// the fallbacks ReadFromConfig uses when a key is missing.
		/// </summary>
		public class SageAnimListEntry {
			public float m_fAnimChance;
			public float m_fAnimSpeed;
			public string m_szAnimName;
			public bool m_bAnimApplyMovement;
			public Vector3 m_oAnimMovementAmount;
			public Vector3 m_oAnimRotationAmount;
			
			public SageAnimListEntry() {
				m_fAnimChance = 1.0f;
				m_fAnimSpeed = 1.0f;
				m_szAnimName = "Default";
				m_bAnimApplyMovement = false;
				m_oAnimMovementAmount = Vector3.zero;
				m_oAnimRotationAmount = Vector3.zero;
			}
		}

		public SageAnimListStateCollectionNodeSlot() {
		}

		#region Register

		private static SageAnimListStateCollectionNodeSlot Create( SageNodeSlotConfig nodeConfig ) {
			return new SageAnimListStateCollectionNodeSlot();
		}

		public static void Register() {
			SageFactory.RegisterNodeSlotType( SageNodeSlotType.AnimListStateCollection,
											   new SageNodeSlotDefinition( Create ) );
		}

		#endregion
		#region Properties

		public override SageNodeSlotType NodeSlotType {
			get { return SageNodeSlotType.AnimListStateCollection; }
		}

		public int LastAnimIndex {
			set { m_nLastAnimIndex = value; }
		}

		public int AnimCount {
			get {
				return m_oAnimList.Count;
			}
		}

		public List<SageAnimListEntry> AnimList {
			get {
				return m_oAnimList;
			}
		}
		#endregion

		public override void ReadFromConfig( SageNodeSlotConfig config ) {
			base.ReadFromConfig( config );

			// Clearing first stops repeated ReadFromConfig calls from appending duplicate entries.
			m_oAnimList.Clear();

			// Keys carry the entry index as a suffix: AnimCount 2 reads AnimChance0 and
			// AnimChance1, and so on. A missing AnimCount gives an empty list.
			int count = Config.Ints.Get( "AnimCount", 0 );
			for (int i = 0; i < count; i++) {
				// The list was cleared and grows by one per pass, so m_oAnimList[i] below is
				// always the entry just added.
				m_oAnimList.Add( new SageAnimListEntry() );
				
				m_oAnimList[i].m_fAnimChance		  = Config.Floats.Get (  "AnimChance" + i,				 1.0f  );
				m_oAnimList[i].m_fAnimSpeed			  = Config.Floats.Get  ( "AnimSpeed" + i, 			   	 1.0f  );
				m_oAnimList[i].m_szAnimName			  = Config.Strings.Get ( "AnimName" + i,			   	 "Default"  );
				m_oAnimList[i].m_bAnimApplyMovement   = Config.Bools.Get   ( "AnimApplyMovement" + i,    	 false );
				m_oAnimList[i].m_oAnimMovementAmount  = Config.Vector3s.Get( "AnimMovementAmount" + i,    	 Vector3.zero);
				m_oAnimList[i].m_oAnimRotationAmount  = Config.Vector3s.Get( "AnimRotationAmount" + i,    	 Vector3.zero);
			}
		}
	}
}
