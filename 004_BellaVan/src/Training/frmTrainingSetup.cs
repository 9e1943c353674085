/*
 * Describe the columns of course and person grids: a key and caption, plus for courses a width and
 * a function that gives a course's cell text. IsCustom follows FieldId alone.
 */
using System;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Letters;

namespace BellaVan.Training
{
    internal sealed class CourseColumn
    {
        public readonly string Key;
        public readonly string Caption;
        public readonly int Width;
        public int FieldId;                       // اگر صفر نباشد ستون خود کاربر است
        /// <summary>
        /// Fixed at construction, while FieldId stays writable and can mark the column custom
        /// later.
        /// </summary>
        public readonly Func<TrainingCourse, string> Value;
        public CourseColumn(string key, string caption, int width, Func<TrainingCourse, string> value)
        {
            Key = key;
            Caption = caption;
            Width = width;
            Value = value;
        }
        public bool IsCustom { get { return FieldId != 0; } }
    }

    internal sealed class PersonColumn
    {
        public string Key;
        public string Caption;
        public int FieldId;                       // اگر صفر نباشد ستون خود کاربر است
        public bool IsCustom { get { return FieldId != 0; } }
    }
}
