/*
 * Reads and writes triangle meshes in the STL format, in both its text and binary forms. Parse
 * first runs TextRead and, if that returns false for any reason, runs BinaryRead on the same path,
 * so one entry point serves both forms. TryParse returns the result directly, while TryParseAsync
 * stores the path in _filePath and starts ParseTask on a task, which parses and raises FileParsed
 * with the result. The readers add points and faces to the XDObject only after the whole file is
 * read; the static writers look up each face's vertices in the object's Points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FenreLin.XMath;

namespace FenreLin.XMath
{
    /// <summary>
    ///     Provides methods for STL-format file reading and writing.
    /// </summary>
    public class StlParser
    {
        /// <summary>
        /// Binary reading and writing log under this source, while the text methods log under
        /// XDMath.LogSource.
        /// </summary>
        private static readonly OzLogSource LogSource = new OzLogSource("StlParser");
        /// <summary>
        /// Carries the path from TryParseAsync to ParseTask, which takes no parameters.
        /// </summary>
        private string _filePath;

        public event EventHandler<StlParseCompletedArgs> FileParsed;

        /// <summary> Вызов события завершения чтения файла</summary>
        /// <param name="obj">Возвращаемый объект от OnparseMethod</param>
        private void CallOnParsed(XDObject obj)
        {
            // Copies the delegate to a local so that an unsubscribe between the null check and the
            // call cannot leave it null.
            EventHandler<StlParseCompletedArgs> handler = FileParsed;
            if (handler != null) handler(this, new StlParseCompletedArgs(obj));
        }

        /// <summary> Основной метод парсинга</summary>
        /// <param name="fullFilePath">Полный путь к файлу</param>
        private XDObject Parse(string fullFilePath)
        {
            var obj = new XDObject();

            // A false result from TextRead covers both a file that is not text STL and a read
            // error; in either case the binary reader gets a try.
            bool success = TextRead(fullFilePath, out obj); //read text
            if (success == false)
                BinaryRead(fullFilePath, out obj); //read binary
            // If both readers fail, obj is the fresh XDObject that the binary reader assigned,
            // with no points or faces added.
            return obj;
            
        }


        /// <summary> Задача для запуска асинхронного чтения файла</summary>
        private void ParseTask()
        {
            CallOnParsed(Parse(_filePath));
        }

        /// <summary> Попытка открыть файл для чтения. Асинхронная</summary>
        public void TryParseAsync(string fullFilePath)
        {
            _filePath = fullFilePath;
            // The handler runs on the task's thread, not the caller's, and TryParseAsync returns
            // without waiting for the parse.
            System.Threading.Tasks.Task.Factory.StartNew(ParseTask);
        }


        public XDObject TryParse(string filePath)
        {
            return Parse(filePath);
        }


        #region Parsing Methods


        /// <summary> Прочитать бинарный файл</summary>
        /// <param name="fullFilePath">путь к нему</param>
        /// <param name="xdObject">результат парсинга</param>
        private static bool BinaryRead(string fullFilePath, out XDObject xdObject)
        {
            // Assigned first so that the out parameter has a value on every return path, including
            // the early ones.
            xdObject = new XDObject();
            // A null path or an unreadable file throws in FileInfo or Open; the catch turns that
            // into false, as for an IOException.
            if (fullFilePath == string.Empty)
                return false;

            BinaryReader binaryReader = null;
            var faces = new List<XDTriangleFace>();
            // Identical vertices shared by neighbouring triangles are stored once, with equality
            // and order decided by PointComparer.
            var points = new SortedSet<XDPoint>(new PointComparer());

            try
            {
                var fileInfo = new FileInfo(fullFilePath);
                FileStream fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                binaryReader = new BinaryReader(fileStream, Encoding.ASCII);
                // Skips the 80-byte header; the unsigned 32-bit triangle count follows it.
                binaryReader.BaseStream.Seek(80, SeekOrigin.Begin);
                uint triangleCount = binaryReader.ReadUInt32();
                // Each record is 50 bytes: twelve 4-byte floats for the normal and three vertices,
                // then a 2-byte field. A count larger than the data ends in EndOfStreamException,
                // which the catch turns into false.
                for (var i = 0; i < triangleCount; i++)
                {

                    var n1 = binaryReader.ReadSingle();
                    var n2 = binaryReader.ReadSingle();
                    var n3 = binaryReader.ReadSingle();
                    var n = new XDPoint(n1, n2, n3);
                    var facePoints = new XDPoint[3];
                    for (var j = 0; j < 3; j++)
                    {
                        
                        var v1 = binaryReader.ReadSingle();
                        var v2 = binaryReader.ReadSingle();
                        var v3 = binaryReader.ReadSingle();
                       
                        var p = new XDPoint(v1, v2, v3);
                        facePoints[j] = p;
                        if (points.Contains(p) == false)
                            points.Add(p);
                    }
                    // Read to move past the 2-byte field so that the next record starts at the
                    // right offset.
                    ushort color = binaryReader.ReadUInt16();
                    faces.Add(new XDTriangleFace(facePoints[0], facePoints[1], facePoints[2], n));
                }
                // Points and faces reach the object only after every record is read, so a failure
                // part way leaves xdObject empty.
                xdObject.AddPoints(points);
                xdObject.AddFaces(faces);
            }
            catch (Exception e)
            {
                OzLogger.Log(LogSource, LogLevel.Error, e.Message);
                // Any exception, including one from a too-short or missing file, is logged and
                // reported as false.
                return false;
            }
            finally
            {
                if (binaryReader != null)
                {
                    binaryReader.Close();
                    binaryReader.Dispose();
                }
            }
            return true;
        }

        /// <summary> Прочитать текстовый файл</summary>
        /// <param name="fullFilePath">путь к нему</param>
        /// <param name="xdObject">результат парсинга</param>
        private bool TextRead(string fullFilePath, out XDObject xdObject)
        {
            xdObject = new XDObject();
            StreamReader textReader = null;

            try
            {
                var fileInfo = new FileInfo(fullFilePath);
                var fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                textReader = new StreamReader(fileStream);

                // The patterns are plain substrings matched anywhere in the line and are
                // case-sensitive, so 'SOLID' does not start a text file; also, 'endsolid' and
                // 'endfacet' contain the shorter words.
                var solidRegex = new Regex("solid");
                var endsolidRegex = new Regex("endsolid");
                var facetRegex = new Regex("facet");
                var endfacetRegex = new Regex("endfacet");

                string line = textReader.ReadLine();
                // A first line without 'solid' throws FormatException, and an empty file passes
                // null here, which throws as well; the catch turns either into false so that Parse
                // tries binary.
                if (solidRegex.IsMatch(line))
                {
                    var faces = new List<XDTriangleFace>();
                    var points = new SortedSet<XDPoint>(new PointComparer());

                    while (true)
                    {
                        line = textReader.ReadLine();
                        if (line == null)
                        {
                            // End of file before an endsolid line means the text file is
                            // incomplete.
                            return false;
                        }

                        // An endsolid line ends the model; any other line at this point must open
                        // a facet, or the file is rejected.
                        if (endsolidRegex.IsMatch(line))
                        {
                            //всё
                            break;
                        }
                        if (facetRegex.IsMatch(line) == false)
                        {
                            return false;
                        }
                        var triangle = new StringBuilder();
                        // Collects the facet's lines, starting with the facet line and stopping
                        // before the endfacet line; each is lower-cased so that later patterns and
                        // number parsing see one case.
                        while (!endfacetRegex.IsMatch(line))
                        {
                            //читаем данные из треугольника построчно
                            if (line == null)
                                break;
                            line = line.ToLower();
                            triangle.Append(line).Append(Environment.NewLine);
                            line = textReader.ReadLine();
                        }
                        List<string> lines = GetLines(triangle.ToString());
                        List<XDPoint> p = GetPoints(lines);
                        // p[0] is the normal from the facet normal line and p[1] to p[3] are the
                        // vertices; a facet with fewer than three vertex lines makes p[3] throw
                        // ArgumentOutOfRangeException, which ends the read as false.
                        for (int i = 1; i < 4; i++)
                        {
                            points.Add(p[i]);
                        }
                        
                        // The normal is passed last, the same argument order that BinaryRead uses.
                        faces.Add(new XDTriangleFace(p[1], p[2], p[3], p[0]));
                    }
                    xdObject.AddPoints(points);
                    xdObject.AddFaces(faces);
                }
                else
                {
                    throw new FormatException();
                }
            }
            catch (Exception e)
            {
                // Every exception, including format errors, ends as false so Parse can try
                // the binary reader.
                OzLogger.Log(XDMath.LogSource, LogLevel.Error, "An exception occured in function FileStream. " + e.Message);
                return false;
            }
            finally
            {
                if (textReader != null)
                {
                    textReader.Close();
                    textReader.Dispose();
                }
            }
            // Reached only after endsolid, once points and faces have been added.
            return true;
        }
        #endregion



        #region Writing Methods

        /// <summary> Сохранить триангулированную модель в бинарный файл</summary>
        /// <param name="stlObj">Структура треугольника</param>
        /// <param name="fullFilePath">Полный путь к файлу для сохранения</param>
        public static void BinaryWrite(XDObject stlObj, string fullFilePath)
        {
            BinaryWriter binaryWriter = null;
            try
            {
                // FileMode.Create replaces any existing file at the path.
                var fileStream = new FileStream(fullFilePath, FileMode.Create);
                binaryWriter = new BinaryWriter(fileStream, Encoding.ASCII);

                // Moves past an 80-byte header region without writing it, so the count lands at
                // offset 80, where BinaryRead expects it.
                binaryWriter.Seek(80, SeekOrigin.Current);
                // Faces.Count is written through the int overload as four little-endian bytes,
                // which BinaryRead reads back as its unsigned count.
                binaryWriter.Write(stlObj.Faces.Count);
                foreach (var face in stlObj.Faces)
                {
                    WritePoint(binaryWriter, face.N.Values);
                    WritePoint(binaryWriter, stlObj.Points[face.A].Values);
                    WritePoint(binaryWriter, stlObj.Points[face.B].Values);
                    WritePoint(binaryWriter, stlObj.Points[face.C].Values);
                    // The 2-byte attribute field is always written as zero.
                    binaryWriter.Write((ushort)0);
                }
            }
            catch (IOException e)
            {
                // Only IOException is caught; other exceptions, such as one for an index missing
                // from Points, reach the caller.
                OzLogger.Log(LogSource, LogLevel.Error, e.Message);
            }
            finally
            {
                if (binaryWriter != null) binaryWriter.Dispose();
            }
        }


        /// <summary> Сохранить триангулированную модель в текстовый файл</summary>
        /// <param name="fullFilePath">Полный путь к файлу для сохранения</param>
        /// <param name="xdObject">Структура треугольника</param>
        public static void TextWrite(string fullFilePath, XDObject xdObject)
        {
            try
            {
                // Opens with FileMode.Create, which truncates any existing file; the outer catch
                // logs failures to open it.
                var fileStream = new FileStream(fullFilePath, FileMode.Create);
                try
                {
                    var streamWriter = new StreamWriter(fileStream);
                    // The solid name is fixed text, and the endsolid line repeats it.
                    streamWriter.WriteLine("solid OpenSCAD_Model");
                    foreach (var face in xdObject.Faces)
                    {
                        // Each facet is written as the normal line, an outer loop of three vertex
                        // lines, then endloop and endfacet, which matches what TextRead and
                        // GetLines look for.
                        streamWriter.WriteLine(WriteNormal(face.N));
                        streamWriter.WriteLine("    outer loop");

                        streamWriter.WriteLine(WriteVertex(xdObject.Points[face.A]));
                        streamWriter.WriteLine(WriteVertex(xdObject.Points[face.B]));
                        streamWriter.WriteLine(WriteVertex(xdObject.Points[face.C]));
                        streamWriter.WriteLine("    endloop");
                        streamWriter.WriteLine("  endfacet");
                    }
                    streamWriter.WriteLine("endsolid OpenSCAD_Model");
                    // Closing the writer flushes its buffer to the stream.
                    streamWriter.Close();
                }
                catch (Exception e)
                {
                    OzLogger.Log(XDMath.LogSource, LogLevel.Error, "An exception occured in function StreamWriter. " + e.Message);
                }
                // Runs whether or not writing failed, which releases the file handle.
                fileStream.Close();
            }
            catch (Exception e)
            {
                OzLogger.Log(XDMath.LogSource,LogLevel.Error, "An exception occured in function FileStream. " + e.Message);
            }
        }


        /// <summary> Записать координаты x,y,z для одной вершины</summary>
        /// <param name="binaryWriter"></param>
        /// <param name="points">Координаты вершины</param>
        private static void WritePoint(BinaryWriter binaryWriter, System.Collections.Generic.Dictionary<Axs.Name, double> points)
        {
            try
            {
                // Writes one 4-byte float per entry, narrowing each double, in the order the
                // dictionary enumerates its entries.
                foreach (var vertex in points)
                {
                    binaryWriter.Write((float) vertex.Value);
                }
            }
            catch (IOException e)
            {
                OzLogger.Log(LogSource, LogLevel.Error, e.Message);
            }
        }
        #endregion

        /// <summary> Конвертация строковой переменнной в вещественную</summary>
        /// <param name="s">Входная строка</param>
        /// <returns>Результат конвертации</returns>
        private static double TryStringToDouble(string s)
        {
            double result;
            // Parses with the invariant culture so that a point is always the decimal separator;
            // text that does not parse, such as a lone '.', yields 0.
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }


        /// <summary> Конвертация строки, полученной из файла в структуру XDPoint</summary>
        /// <param name="s">Входная строка</param>
        /// <returns>Конвертирование выходной строки в структуру XDPoint</returns>
        private static XDPoint GetVertexOrNormal(string s)
        {
            // Accepts decimals such as -1.5 and 1.0e+01. A lone "." or "-" matches and parses
            // to 0.
            var numberRegex = new Regex(@"^-?[0-9]*(?:\.[0-9]*)?(?:e[-+]?[0-9]+)?$");
            var p = new double[3];
            var i = 0;
            // Lower-casing lets an exponent written as 'E' match the pattern's lower-case 'e'.
            s = s.ToLower();
            // A null separator array splits on whitespace, and RemoveEmptyEntries drops the gaps
            // left by repeated spaces or indentation.
            string[] tokens = s.Split((string[]) null, StringSplitOptions.RemoveEmptyEntries);
            foreach (var token in tokens)
            {
                // Words such as 'vertex', 'facet' and 'normal' fail the pattern and are skipped,
                // as is a token with a leading '+', so 'vertex 1.0 -2.5 3e+01' yields (1, -2.5,
                // 30); a missing coordinate stays 0, and tokens after the third number are
                // ignored.
                if (numberRegex.IsMatch(token))
                {
                    p[i] = TryStringToDouble(token);
                    i++;
                }
                if (i == 3)
                {
                    break;
                }
            }
            return new XDPoint(p[0], p[1], p[2]);
        }


        /// <summary> Получить строки нужных вершин из триугольника</summary>
        /// <param name="s">Входная строка</param>
        /// <returns>Выходная строка</returns>
        private static System.Collections.Generic.List<string> GetLines(string s)
        {
            var result = new System.Collections.Generic.List<string>();
            var facetNormalRegex = new Regex("facet normal");
            var vertexRegex = new Regex("vertex");
            s = s.ToLower();
            // Splits on both Windows and Unix line ends because TextRead joins lines with
            // Environment.NewLine.
            var lines = s.Split(new[] {"\r\n", "\n"}, StringSplitOptions.None);
            foreach (var st in lines)
            {
                // Lines that match neither pattern, such as 'outer loop' or 'endloop', are
                // dropped, and the kept lines stay in file order, so the facet normal line comes
                // before the vertex lines.
                if (vertexRegex.IsMatch(st))
                {
                    result.Add(st);
                }
                    
                else if (facetNormalRegex.IsMatch(st))
                {
                    result.Add(st);
                }
            }

            return result;
        }


        /// <summary> Конвертация строк в точки</summary>
        /// <param name="lines">Строки, выходящие из GetLines</param>
        /// <returns>Конвертированные данные из строк в структуру XDPoint</returns>
        private static System.Collections.Generic.List<XDPoint> GetPoints(System.Collections.Generic.List<string> lines)
        {
            // Each kept line becomes one point, in the same order, so the list mirrors the
            // normal-then-vertices order of the facet.
            return lines.Select(GetVertexOrNormal).ToList();
        }
        /// <summary> Получить индекс точки, если существует</summary>
        /// <param name="points">Точки</param>
        /// <param name="newPoint">Искомый индекс</param>
        /// <returns>Найденный индекс</returns>
        private static int ContainsPoint(XDPoint[] points, XDPoint newPoint)
        {
            // Scans linearly using XDPoint's == operator and returns the first matching position,
            // or -1 when none matches or the array is empty.
            var index = -1;
            var i = 0;
            foreach (XDPoint point in points)
            {
                if (point == newPoint)
                {
                    index = i;
                    break;
                }
                i++;
            }
            if (index != -1) return index;
            return -1;
        }

        /// <summary> Конвертация структуры XDPoint в строку для записи в файл</summary>
        /// <param name="normal">Входной нормаль</param>
        /// <returns>Результирующая строка</returns>
        private static string WriteNormal(XDPoint normal)
        {
            var content = new System.Collections.Generic.List<string>(3)
            {
                TryDoubleToString(normal.Get(Axs.Name.X)),
                TryDoubleToString(normal.Get(Axs.Name.Y)),
                TryDoubleToString(normal.Get(Axs.Name.Z))
            };

            // Builds "  facet normal x y z" with the indentation TextWrite uses for endfacet.
            // Convert.ToString uses the current culture, so a decimal comma is turned back into a
            // point for the file.
            return content.Aggregate("  facet normal", (current, num) => current + (" " + num)).Replace(",", ".");
        }

        /// <summary> Конвертация структуры XDPoint в строку для записи в файл</summary>
        /// <param name="vertex">Входная точка</param>
        /// <returns>Результирующая строка</returns>
        private static string WriteVertex(XDPoint vertex)
        {
            var content = new System.Collections.Generic.List<string>(3)
            {
                TryDoubleToString(vertex.Get(Axs.Name.X)),
                TryDoubleToString(vertex.Get(Axs.Name.Y)),
                TryDoubleToString(vertex.Get(Axs.Name.Z))
            };
            // Six spaces indent vertex lines under the outer loop; as in WriteNormal, commas from
            // the current culture become points.
            return content.Aggregate("      vertex", (current, num) => current + (" " + num)).Replace(",", ".");
        }
        /// <summary> Безблокировочное преобразование double в string</summary>
        /// <param name="d">Входное вещественное число</param>
        /// <returns>Выходная переменная типа string</returns>
        private static string TryDoubleToString(double d)
        {
            string result;
            try
            {
                // Convert.ToString formats with the current culture, which is why the callers
                // replace commas; any exception falls back to '0.0'.
                result = Convert.ToString(d);
            }
            catch
            {
                result = "0.0";
            }
            return result;
        }
    }

    public class StlParseCompletedArgs : EventArgs
    {
        /// <summary>
        /// The parsed model; when both readers failed, it is an XDObject with nothing added.
        /// </summary>
        public XDObject ResultObject;

        public StlParseCompletedArgs(XDObject resultObject)
        {
            ResultObject = resultObject;
        }
    }
}
