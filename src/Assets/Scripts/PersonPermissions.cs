/*
 * Zone access rights for one person: two override flags plus lists of allowed generic and specific
 * zone types. The add and remove methods keep each list free of duplicates, and HasAccess checks a
 * zone pair against the flags first and the lists last.
 */
using System.Collections.Generic;

[System.Serializable]
public class PersonPermissions{
	public PersonPermissions(){
		unrestrictedAccess = false;
		globalAccess = false;
		allowedSpecificZoneTypes = new List<Enums.SpecificZoneType>();
		allowedGenericZoneTypes = new List<Enums.GenericZoneType>();
	}

	public bool globalAccess;
	public bool unrestrictedAccess;
	public List<Enums.SpecificZoneType> allowedSpecificZoneTypes;
	public List<Enums.GenericZoneType> allowedGenericZoneTypes;
	
	/// <summary>
	/// Scratch results that HasAccess overwrites on each call that reaches the list checks.
	/// </summary>
	private bool allowGeneric;
	private bool allowSpecific;
	
	public void AddToAllowedGenericZoneType(Enums.GenericZoneType genericZone){
		if(!allowedGenericZoneTypes.Contains(genericZone)){
			allowedGenericZoneTypes.Add(genericZone);
		}
	}
	
	public void AddToAllowedSpecificZoneType(Enums.SpecificZoneType specificZone){
		if(!allowedSpecificZoneTypes.Contains(specificZone)){
			allowedSpecificZoneTypes.Add(specificZone);
		}
	}
	
	public void RemoveAllowedGenericZoneType(Enums.GenericZoneType genericZone){
		if(allowedGenericZoneTypes.Contains(genericZone)){
			allowedGenericZoneTypes.Remove(genericZone);
		}
	}
	
	public void RemoveAllowedSpecificZoneType(Enums.SpecificZoneType specificZone){
		if(allowedSpecificZoneTypes.Contains(specificZone)){
			allowedSpecificZoneTypes.Remove(specificZone);
		}
	}
	
	/// <summary>
	/// globalAccess grants every zone. unrestrictedAccess grants any zone except a GlobalZone
	/// generic type or a RestrictedZone specific type. Without either flag, the generic type must
	/// be in its list, and the specific type must be None or in its list. Example: with lists
	/// [OpenZone] and empty, (OpenZone, None) gives true and (OpenZone, RestrictedZone) gives
	/// false.
	/// </summary>
	public bool HasAccess(Enums.GenericZoneType genericZoneType, Enums.SpecificZoneType specificZoneType){
		if(globalAccess){
			return true;
		}else if(unrestrictedAccess){
			if(genericZoneType != Enums.GenericZoneType.GlobalZone && specificZoneType != Enums.SpecificZoneType.RestrictedZone){
				return true;
			}
			return false;
		}else{
			allowGeneric = false;
			allowSpecific = false;
			
			for(int i = 0; i < allowedGenericZoneTypes.Count; i++){
				if(allowedGenericZoneTypes[i] == genericZoneType){
					allowGeneric = true;
				}
			}
			
			if(specificZoneType == Enums.SpecificZoneType.None){
				allowSpecific = true;
			}else{
				for(int i = 0; i < allowedSpecificZoneTypes.Count; i++){
					if(allowedSpecificZoneTypes[i] == specificZoneType){
						allowSpecific = true;
					}
				}
			}
			
			if(allowGeneric && allowSpecific){
				return true;
			}
			return false;
		}
	}
}
