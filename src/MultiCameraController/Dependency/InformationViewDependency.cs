/*
 * Plain data classes with no logic, nested three levels: a source function owns a list of entries,
 * each pairing a status and function with a list of conditions.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace MultiCameraController.Dependency
{
    public class InformationViewDependency
    {
        public ViewDependencyFunction DependencySource { get; set; }
        /// <summary>
        /// Starts empty rather than null, so callers can add without checking.
        /// </summary>
        public List<DependencyList> List { get; set; } = new List<DependencyList>();

    }
    public class DependencyList
    {
        public CanUseStatus Status { get; set; }
        public ViewDependencyFunction Function { get; set; }

        public List<Condition> Dependent { get; set; } = new List<Condition>();
    }
    public class Condition
    {

        public ViewDependencyFunction Function { get; set; }
        /// <summary>
        /// Holds any number of values of any type; starts as an empty list.
        /// </summary>
        public List<Object> Value { get; set; } = new List<Object>();
    }


}
