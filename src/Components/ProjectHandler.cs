using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Pixel_Studio.Controls;
using System.IO;

namespace Pixel_Studio.Components
{
    /// <summary>
    /// Owns the open projects and the active one, and keeps the tab strip, layer view and canvas
    /// pointed at it and redrawn together.
    /// </summary>
    public class ProjectHandler : Component
    {
        public ObjectTabControl TabControl { get; set; }
        public LayerView LayerView { get; set; }
        public Canvas Canvas { get; set; }

        public List<CanvasObject> Projects { get; private set; }
        public CanvasObject ActiveProject { get; private set; }
        public CanvasLayer ActiveLayer
        {
            get
            {
                if (ActiveProject != null)
                {
                    return ActiveProject.ActiveLayer;
                }
                return null;
            }
        }
        public ProjectHandler()
        {
            Projects = new List<CanvasObject>();
        }
        /// <summary>
        /// Call after assigning the controls; they read projects only through this handler.
        /// </summary>
        public void Init()
        {
            // tell all controls about this handler
            if (TabControl != null)
            {
                TabControl.ProjectHandler = this;
            }
            if (LayerView != null)
            {
                LayerView.ProjectHandler = this;
            }
            if (Canvas != null)
            {
                Canvas.ProjectHandler = this;
            }
        }
        /// <summary>
        /// Redraw all handled controls
        /// </summary>
        public void Redraw()
        {
            if (TabControl != null)
            {
                TabControl.Redraw();
            }
            if (LayerView != null)
            {
                LayerView.Redraw();
            }
            if (Canvas != null)
            {
                Canvas.Redraw();
            }
        }
        /// <summary>
        /// Sets the active project to be the new object
        /// </summary>
        /// <param name="proj">This project must exist within Projects</param>
        public void SetActiveProject(CanvasObject proj)
        {
            // Throws before changing anything if the project is not held, so ActiveProject always
            // belongs to Projects.
            if (Projects.Contains(proj))
            {
                ActiveProject = proj;
            }
            else
            {
                throw new ArgumentException("Project does not exist in Projects", "proj");
            }
            if (Canvas != null)
            {
                Canvas.ChangedProject();
            }
            // Requires Program.form to be set.
            Program.form.UpdateMenuStrip();
            Redraw();
        }
        public void SetLayer(CanvasLayer layer)
        {
            // With no active project the layer is ignored and only a redraw happens.
            if (ActiveProject != null)
            {
                if (ActiveProject.Layers.Contains(layer))
                {
                    ActiveProject.SetLayer(layer);
                }
                else
                {
                    throw new ArgumentException("Layer does not exist in Layers", "layer");
                }
            }
            Redraw();
        }
        /// <summary>
        /// Add a new project, placing it at the end of Projects
        /// </summary>
        /// <param name="proj">The project to add</param>
        public void AddProject(CanvasObject proj)
        {
            AddProject(Projects.Count, proj);
        }
        /// <summary>
        /// Add a new project, placing it at the specified index within Projects
        /// </summary>
        /// <param name="proj">The project to add</param>
        public void AddProject(int index, CanvasObject proj)
        {
            Projects.Insert(index, proj);
            // A newly added project always becomes active.
            ActiveProject = proj;
            // inform projects of this tab control
            if (TabControl != null)
            {
                // The project keeps the tab control, so this only happens when TabControl was set
                // before adding.
                proj.ObjectTabControl = TabControl;
            }

            // inform other controls
            if (Canvas != null)
            {
                Canvas.ChangedProject();
            }
            Program.form.UpdateMenuStrip();
            Redraw();
        }
        /// <summary>
        /// Remove a project at a specified index within Projects
        /// </summary>
        /// <param name="index">The index to remove at</param>
        public void RemoveProject(int index)
        {
            RemoveProject(Projects[index]);
        }
        /// <summary>
        /// Remove the specified project from Projects
        /// </summary>
        /// <param name="proj">The project to remove</param>
        public void RemoveProject(CanvasObject proj)
        {
            if (Projects.Contains(proj))
            {
                // Keeps the same index active after removal; if the active project is last, it
                // moves one back. Removing the last of three while it is active leaves index 1
                // active.
                int activeIndex = Projects.IndexOf(ActiveProject);
                if (ActiveProject.Equals(Projects.Last()))
                {
                    activeIndex--;
                }
                Projects.Remove(proj);
                if (Projects.Count > 0)
                {
                    // Modulo keeps the index in range when it falls past the end after removal.
                    ActiveProject = Projects[activeIndex % Projects.Count];
                }
                else
                {
                    ActiveProject = null;
                }
                Program.form.UpdateMenuStrip();
                Redraw();
                return;
            }
            throw new ArgumentException("Project does not exist in Projects", "proj");
        }
        /// <summary>
        /// Adds a new layer to the active project
        /// </summary>
        public void NewLayer()
        {
            if (ActiveProject != null)
            {
                ActiveProject.NewLayer();
            }
            Redraw();
        }
        /// <summary>
        /// Remove the active layer from the active project
        /// </summary>
        public void RemoveActiveLayer()
        {
            if (ActiveProject != null)
            {
                ActiveProject.RemoveLayer(ActiveProject.ActiveLayer);
            }
            Redraw();
        }
        /// <summary>
        /// Opens a project at a specified path
        /// </summary>
        /// <param name="path">The path of the project</param>
        public void OpenFile(string path)
        {
            CanvasObject proj = null;
            string ext = Path.GetExtension(path);
            // Extensions are compared case-sensitively, so ".PNG" is not opened; unknown
            // extensions are ignored without error.
            if (ext == ".png" || ext == ".jpg" || ext == ".psi")
            {
                proj = new CanvasObject(path);
            }
            else if (ext == ".psa")
            {
                proj = new CanvasAnimation(path);
            }
            if (proj != null)
            {
                // add the opened project
                AddProject(proj);
            }
        }
    }
}
