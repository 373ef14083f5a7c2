/*
 * Copies values onto an object's public properties by name through reflection.
 */
using System;
using System.Linq;
using System.Management;

namespace DeviceLibrary
{
    class clsObjectToObject
    {
        /// <summary>
        /// For each public property of dst, reads the WMI property of the same name and stores it
        /// as a string, with null as an empty string. Any error, such as a name WMI does not have,
        /// is printed and leaves the property empty. The destination's properties are expected to
        /// take strings.
        /// </summary>
        public static void ManagmentObjectToObject(ManagementObject src, object dst)
        {
            var propertyInfos = dst.GetType().GetProperties();
            foreach (var propertyInfo in propertyInfos)
            {
                try
                {
                    object o = src.GetPropertyValue(propertyInfo.Name);
                    if (o == null) o = "";
                    propertyInfo.SetValue(dst, Convert.ToString(o), null);
                }
                catch (System.NullReferenceException n)
                {
                    Console.WriteLine(n.Message);
                    propertyInfo.SetValue(dst, "", null);
                }
                catch (System.ArgumentException a)
                {
                    Console.WriteLine(a.Message);
                    propertyInfo.SetValue(dst, "", null);
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    propertyInfo.SetValue(dst, "", null);
                }
            }
        }


        /// <summary>
        /// Copies each same-named property value from src to dst; a missing source property or a
        /// failed set is skipped, leaving that destination property unchanged.
        /// </summary>
        public static void ObjectToObject(object src, object dst)
        {
            var propertyInfos = dst.GetType().GetProperties();
            var srcType = src.GetType();
            foreach (var propertyInfo in propertyInfos)
            {
                try
                {
                    var srcProp = srcType.GetProperty(propertyInfo.Name);
                    propertyInfo.SetValue(dst, srcProp.GetValue(src, null), null); //set the value from source to destination
                }
                catch
                {
                    //Cannot find source property...
                }
            }
        }
    }
}
