/*
 * Writes a GameObject's local position, rotation as Euler angles, and scale to a text file under
 * ./Temp. The file has a header line, then one value per line: nine numbers in x, y, z order. The
 * file name combines the object's hierarchy path and instance ID, so each object gets its own
 * file.
 */
using UnityEngine;
using System.Collections.Generic;

using System.IO;

public class TransformSaver: MonoBehaviour
{
    //
    // Utility functions
    //
    public static void SaveTransform(GameObject baseObject)
    {
        List<string> textToSave = new List<string>();
        textToSave.Add("Saved Transform");

        // float.ToString uses the current culture's number format, so the decimal separator
        // depends on the machine.
        textToSave.Add(baseObject.transform.localPosition.x.ToString());
        textToSave.Add(baseObject.transform.localPosition.y.ToString());
        textToSave.Add(baseObject.transform.localPosition.z.ToString());

        textToSave.Add(baseObject.transform.localRotation.eulerAngles.x.ToString());
        textToSave.Add(baseObject.transform.localRotation.eulerAngles.y.ToString());
        textToSave.Add(baseObject.transform.localRotation.eulerAngles.z.ToString());

        textToSave.Add(baseObject.transform.localScale.x.ToString());
        textToSave.Add(baseObject.transform.localScale.y.ToString());
        textToSave.Add(baseObject.transform.localScale.z.ToString());

		string fileName = GetInstanceFileName(baseObject);

		// Creates the Temp folder if it is absent and does nothing if it exists.
		Directory.CreateDirectory(Path.GetDirectoryName(fileName));
		File.WriteAllLines(fileName, textToSave.ToArray());
    }


    public static string GetInstanceFileName(GameObject baseObject)
    {
		// An object "Cube" under "Root" with ID 1234 gives Temp/Root_Cube.1234.SaveTransform.txt,
		// resolved against the working directory.
		return Path.GetFullPath("./Temp/" + GetTransformPath(baseObject.transform) + "." + baseObject.GetInstanceID() + ".SaveTransform.txt");
    }

    /// <summary>
    /// Walks up to the root and puts each parent's name and an underscore in front.
    /// </summary>
    private static string GetTransformPath(Transform transform)
    {
        string path = transform.name;
        while (transform.parent != null)
        {
            transform = transform.parent;
            path = transform.name + "_" + path;
        }
        return path;
    }

}
