/*
 * Reads a field by name through reflection, searching the object's own type and then each base
 * type, and throws FieldAccessException when no type in the chain has it.
 */
using System;
using System.Reflection;

static class ObjectFieldExtensions
{
   public static Object GetFieldValue(this Object obj, string name)
    {
        Type type = obj.GetType();
        FieldInfo field = null;

        while (type != null)
        {
            // GetField does not return private fields declared on base types, so the loop climbs
            // BaseType itself; the most derived match wins.
            field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                break;
            }
            //在父类中寻找
            type = type.BaseType;
        }

        if (field == null)
        {
            throw new FieldAccessException(StringTable.edr(-923105328) + name + StringTable.edr(-923105315) + obj.GetType().ToString());
        }
  
        return field.GetValue(obj);
    }
}
