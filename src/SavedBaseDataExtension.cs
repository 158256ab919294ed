/*
 * Extends arrays of SavedBaseData with whole-array binary read and write, server receive, and
 * send-record creation. Each of these passes per element to the element's own RW, RecieveData or
 * CreateSendData. The binary form is an unsigned count followed by that many elements.
 */
using System;
using UnityEngine;

public static class SavedBaseDataExtension{

	public static Type[] RW<Type>(this Type[] obj, DataRW data, object param = null, int nLength = -1, bool isClearArray = true, bool isExpandArray = true)where Type : SavedBaseData, new(){
		switch(data.type){

			case(DataRW.RWType.ReadBinary):
			{
				// A zero count calls Clear on an existing array and returns it, and null stays
				// null.
				var nSize = (int)data.RW_MS(0u);
				if (nSize == 0)
				{
					if (obj != null)
						obj.Clear();
					
					return obj;
				}

				Type[] subList;
				if (obj != null){
					// Example: with an existing length of 3 and a count of 5, isExpandArray makes
					// a new length-5 array, which keeps the old elements only when isClearArray is
					// false. Without isExpandArray, the length-3 array is reused.
					if (obj.Length < nSize && isExpandArray == true){
						subList = new Type[nSize];
						subList.Clear();
						if(isClearArray == false)
							for (int i = 0; i < obj.Length; ++i)
								subList[i] = obj[i];
					}
					else{
						subList = obj;
						if (isClearArray)
							subList.Clear();
						else
							for (int i = nSize; i < subList.Length; ++i)
								subList[i] = null;
					}
				}
				else
					subList = new Type[nSize];

				// Empty slots get a new instance before reading. Elements past the array's length
				// are still read into a throwaway instance, so the stream stays aligned for the
				// next field.
				for (int i = 0; i < nSize; ++i){
					if (i < subList.Length){
						if (subList[i] == null)
							subList[i] = new Type();
						
						subList[i] = subList[i].RW(data, param) as Type;
					}
					else{
						Type temp = new Type();
						temp.RW(data, param);
					}
				}

				return subList;
			}
			case(DataRW.RWType.WriteBinary):
			{
				if (nLength < 0){
					if (obj == null)
						nLength = 0;
					else
						nLength = obj.Length;
				}

				data.RW_MS((uint)nLength);
				for (int i = 0; i < nLength; ++i){
					// A null element is written as a single zero value in its place.
					if (obj[i] != null)
						obj[i].RW(data, param);
					else
						data.RW_MS(0u);
				}

					
			}
			break;
		}

        return obj;
	}

    public static DataType[] RecieveData<DataType, RecieveDataType>(this DataType[] obj, RecieveDataType[] recieveData) where DataType : SavedBaseData, new() where RecieveDataType : SavedBaseData.NetworkData_Base
    {
        DataType[] retVal = obj;

        if (recieveData != null)
        {
            if (obj == null)
            {
                obj = new DataType[0];
            }

            if (recieveData.Length > obj.Length)
            {
                // Each incoming element gets a new instance, replacing rather than refilling
                // existing ones. A longer input gets a new array sized to it.
                retVal = new DataType[recieveData.Length];
            }

            for (int i = 0; i < recieveData.Length; ++i)
            {
                if (i < obj.Length)
                {
                    if (recieveData[i] == null)
                    {
                        obj[i] = null;
                    }
                    else
                    {
                        obj[i] = new DataType();
                        obj[i] = obj[i].RecieveData(recieveData[i]) as DataType;
                    }

                    retVal[i] = obj[i];
                }
                else
                {
                    retVal[i] = new DataType();
                    retVal[i] = retVal[i].RecieveData(recieveData[i]) as DataType;
                }
            }
            // Existing slots beyond the incoming length are nulled, so a shorter input leaves
            // trailing nulls in the returned array.
            for (int i = recieveData.Length; i < obj.Length; ++i)
            {
                obj[i] = null;
            }
        }

        return retVal;
    }

    public static SendDataType[] CreateSendData<DataType, SendDataType>(this DataType[] obj) where DataType : SavedBaseData where SendDataType : SavedBaseData.NetworkData_Base, new()
    {
        if (obj == null)
        {
            return null;
        }

        var retVal = new SendDataType[obj.Length];

        for (int i = 0; i < obj.Length; ++i)
        {
            if (obj[i] == null)
            {
                retVal[i] = null;
            }
            else
            {
                // The as cast leaves null wherever an element's send record is not a SendDataType.
                retVal[i] = obj[i].CreateSendData() as SendDataType;
            }
        }

        return retVal;
    }
}
